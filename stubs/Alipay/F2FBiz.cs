// Stand-in for Alipay.F2FPay's client (F2FBiz, IAlipayTradeService): the open-API calls of face-to-face pay.
// tradePay: alipay.trade.pay; when the buyer is still paying (10003) it queries the trade a few times and, still not
// paid, cancels it (the result is FAILED). tradeRefund: alipay.trade.refund.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using Alipay.F2FPay.Business;
using Alipay.F2FPay.Domain;
using Alipay.F2FPay.Model;

namespace Alipay.F2FPay
{
    public interface IAlipayTradeService
    {
        AlipayF2FPayResult tradePay(AlipayTradePayContentBuilder builder);
        AlipayF2FRefundResult tradeRefund(AlipayTradeRefundContentBuilder builder);
    }

    public class F2FBiz
    {
        public static IAlipayTradeService CreateClientInstance(string serverUrl, string appId, string merchant_private_key, string version,
            string sign_type, string alipay_public_key, string charset)
        {
            return new AlipayTradeService(serverUrl, appId, merchant_private_key, version, sign_type, alipay_public_key, charset);
        }
    }

    internal class AlipayTradeService : IAlipayTradeService
    {
        public static int QueryTimes = 10;
        public static int QueryIntervalMs = 1000;

        private readonly string serverUrl, appId, privateKey, version, signType, alipayPublicKey, charset;
        private static readonly JavaScriptSerializer json = new JavaScriptSerializer();

        public AlipayTradeService(string serverUrl, string appId, string privateKey, string version, string signType, string alipayPublicKey, string charset)
        {
            this.serverUrl = serverUrl; this.appId = appId; this.privateKey = privateKey; this.version = version;
            this.signType = signType; this.alipayPublicKey = alipayPublicKey; this.charset = string.IsNullOrEmpty(charset) ? "utf-8" : charset;
        }

        public AlipayF2FPayResult tradePay(AlipayTradePayContentBuilder b)
        {
            Dictionary<string, object> biz = new Dictionary<string, object>
            {
                { "out_trade_no", b.out_trade_no }, { "scene", b.scene }, { "auth_code", b.auth_code }, { "total_amount", b.total_amount },
                { "discountable_amount", b.discountable_amount }, { "undiscountable_amount", b.undiscountable_amount }, { "operator_id", b.operator_id },
                { "subject", b.subject }, { "timeout_express", b.timeout_express }, { "body", b.body }, { "store_id", b.store_id }, { "seller_id", b.seller_id }
            };
            if (b.goods_detail != null) biz["goods_detail"] = b.goods_detail.Select(g => new Dictionary<string, object> { { "goods_id", g.goods_id }, { "goods_name", g.goods_name }, { "price", g.price }, { "quantity", g.quantity } }).ToList();
            AlipayF2FPayResult result = new AlipayF2FPayResult();
            AopResponse r = Execute("alipay.trade.pay", biz);
            result.response = r;
            if (r == null) { result.Status = ResultEnum.UNKNOWN; return result; }
            if (r.Code == "10000") { result.Status = ResultEnum.SUCCESS; return result; }
            if (r.Code == "10003")
            {
                for (int i = 0; i < QueryTimes; i++)
                {
                    Thread.Sleep(QueryIntervalMs);
                    AopResponse q = Execute("alipay.trade.query", new Dictionary<string, object> { { "out_trade_no", b.out_trade_no } });
                    if (q != null && q.Code == "10000" && (q.TradeStatus == "TRADE_SUCCESS" || q.TradeStatus == "TRADE_FINISHED"))
                    {
                        result.response = q;
                        result.Status = ResultEnum.SUCCESS;
                        return result;
                    }
                }
                AopResponse cancel = Execute("alipay.trade.cancel", new Dictionary<string, object> { { "out_trade_no", b.out_trade_no } });
                result.response = cancel ?? r;
                result.Status = ResultEnum.FAILED;
                return result;
            }
            result.Status = r.Code == "20000" ? ResultEnum.UNKNOWN : ResultEnum.FAILED;
            return result;
        }

        public AlipayF2FRefundResult tradeRefund(AlipayTradeRefundContentBuilder b)
        {
            Dictionary<string, object> biz = new Dictionary<string, object>
            {
                { "out_trade_no", b.out_trade_no }, { "trade_no", b.trade_no }, { "out_request_no", b.out_request_no },
                { "refund_amount", b.refund_amount }, { "refund_reason", b.refund_reason }, { "store_id", b.store_id }, { "operator_id", b.operator_id }
            };
            AlipayF2FRefundResult result = new AlipayF2FRefundResult();
            AopResponse r = Execute("alipay.trade.refund", biz);
            result.response = r;
            result.Status = r == null || r.Code == "20000" ? ResultEnum.UNKNOWN : (r.Code == "10000" ? ResultEnum.SUCCESS : ResultEnum.FAILED);
            return result;
        }

        /// <summary>Signs and posts one open-API call; returns its answer once its signature checks out (null when the gateway can't be reached).</summary>
        private AopResponse Execute(string method, Dictionary<string, object> biz)
        {
            SortedDictionary<string, string> p = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                { "app_id", appId }, { "method", method }, { "format", "JSON" }, { "charset", charset }, { "sign_type", signType },
                { "timestamp", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) }, { "version", version },
                { "biz_content", json.Serialize(biz.Where(x => x.Value != null).ToDictionary(x => x.Key, x => x.Value)) }
            };
            string content = string.Join("&", p.Where(x => !string.IsNullOrEmpty(x.Value)).Select(x => x.Key + "=" + x.Value));
            p["sign"] = Convert.ToBase64String(Rsa.Sign(Encoding.GetEncoding(charset).GetBytes(content), privateKey, signType));
            string body;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(serverUrl + "?charset=" + charset);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded;charset=" + charset;
                request.Timeout = 10000;
                byte[] data = Encoding.GetEncoding(charset).GetBytes(string.Join("&", p.Select(x => x.Key + "=" + Uri.EscapeDataString(x.Value))));
                using (Stream s = request.GetRequestStream()) s.Write(data, 0, data.Length);
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(charset)))
                {
                    body = reader.ReadToEnd();
                }
            }
            catch (WebException)
            {
                return null;
            }
            string node = method.Replace('.', '_') + "_response";
            string nodeText = NodeText(body, node);
            Dictionary<string, object> all = json.Deserialize<Dictionary<string, object>>(body);
            if (nodeText == null || !all.ContainsKey("sign")) throw new Exception("支付宝应答格式错误：" + body);
            if (!Rsa.Verify(Encoding.GetEncoding(charset).GetBytes(nodeText), Convert.FromBase64String(all["sign"].ToString()), alipayPublicKey, signType))
                throw new Exception("支付宝应答签名验证失败：" + body);
            Dictionary<string, object> n = (Dictionary<string, object>)all[node];
            Func<string, string> f = k => n.ContainsKey(k) && n[k] != null ? n[k].ToString() : null;
            return new AopResponse
            {
                Body = body, Code = f("code"), Msg = f("msg"), SubCode = f("sub_code"), SubMsg = f("sub_msg"), TradeNo = f("trade_no"),
                OutTradeNo = f("out_trade_no"), BuyerLogonId = f("buyer_logon_id"), BuyerUserId = f("buyer_user_id"),
                TradeStatus = f("trade_status"), TotalAmount = f("total_amount"), RefundFee = f("refund_fee")
            };
        }

        /// <summary>The answer node's JSON text as sent (the signed text).</summary>
        private static string NodeText(string body, string node)
        {
            int i = body.IndexOf("\"" + node + "\"", StringComparison.Ordinal);
            if (i < 0) return null;
            int start = body.IndexOf('{', i);
            if (start < 0) return null;
            int depth = 0;
            bool inString = false;
            for (int j = start; j < body.Length; j++)
            {
                char c = body[j];
                if (inString) { if (c == '\\') j++; else if (c == '"') inString = false; continue; }
                if (c == '"') inString = true;
                else if (c == '{') depth++;
                else if (c == '}' && --depth == 0) return body.Substring(start, j - start + 1);
            }
            return null;
        }
    }
}
