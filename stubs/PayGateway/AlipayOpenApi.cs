// The Alipay open API (face-to-face pay) side of the gateway stand-in (see Program.cs): gateway.do with app_id and
// method, RSA2 / RSA signatures checked with the app's public key, answers signed with Alipay's private key.
// alipay.trade.pay answers 10003 (the buyer has not paid yet); the trade is paid only by the test's own POST /_test/paid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace PayGatewayStandIn
{
    static partial class Program
    {
        static readonly Dictionary<string, string[]> alipayApps = new Dictionary<string, string[]>(); // app_id -> app_id, partner, app public key, alipay private key

        static string OpenApi(Dictionary<string, string> q)
        {
            string method = q.GetValueOrDefault("method") ?? "";
            string node = method.Replace('.', '_') + "_response";
            if (!alipayApps.TryGetValue(q.GetValueOrDefault("app_id") ?? "", out string[] app))
                return Answer(node, null, new Dictionary<string, object> { { "code", "40002" }, { "msg", "Invalid Arguments" }, { "sub_code", "isv.invalid-app-id" }, { "sub_msg", "无效的AppID参数" } });
            string content = string.Join("&", q.Where(x => x.Key != "sign" && !string.IsNullOrEmpty(x.Value)).OrderBy(x => x.Key, StringComparer.Ordinal).Select(x => x.Key + "=" + x.Value));
            HashAlgorithmName hash = q.GetValueOrDefault("sign_type") == "RSA" ? HashAlgorithmName.SHA1 : HashAlgorithmName.SHA256;
            bool signOk;
            using (RSA rsa = RSA.Create())
            {
                rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(app[2]), out _);
                try { signOk = rsa.VerifyData(Encoding.UTF8.GetBytes(content), Convert.FromBase64String(q.GetValueOrDefault("sign") ?? ""), hash, RSASignaturePadding.Pkcs1); }
                catch (FormatException) { signOk = false; }
            }
            if (!signOk) return Answer(node, app, new Dictionary<string, object> { { "code", "40002" }, { "msg", "Invalid Arguments" }, { "sub_code", "isv.invalid-signature" }, { "sub_msg", "验签出错" } });
            Dictionary<string, string> biz = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(q.GetValueOrDefault("biz_content") ?? "{}")
                .ToDictionary(x => x.Key, x => x.Value.ValueKind == JsonValueKind.String ? x.Value.GetString() : x.Value.ToString());
            Func<string, string, Dictionary<string, object>> fail = (code, msg) => new Dictionary<string, object> { { "code", "40004" }, { "msg", "Business Failed" }, { "sub_code", code }, { "sub_msg", msg } };
            string otn = biz.GetValueOrDefault("out_trade_no");
            Order o = otn != null && orders.TryGetValue(otn, out Order x2) && x2.Merchant == app[1] ? x2 : null;
            Dictionary<string, object> a;
            lock (sync)
            {
                switch (method)
                {
                    case "alipay.trade.pay":
                        foreach (string f in new[] { "out_trade_no", "scene", "auth_code", "total_amount", "subject" })
                            if (string.IsNullOrEmpty(biz.GetValueOrDefault(f))) return Answer(node, app, fail("ACQ.INVALID_PARAMETER", "缺少参数" + f));
                        if (!decimal.TryParse(biz["total_amount"], NumberStyles.Number, CultureInfo.InvariantCulture, out decimal amount) || amount <= 0)
                            return Answer(node, app, fail("ACQ.INVALID_PARAMETER", "total_amount无效"));
                        if (o != null && o.Paid) return Answer(node, app, fail("ACQ.TRADE_HAS_SUCCESS", "交易已被支付"));
                        if (o == null)
                        {
                            o = new Order { Merchant = app[1], OutTradeNo = otn, TransactionId = DateTime.Now.ToString("yyyyMMdd") + "22001004" + Interlocked.Increment(ref seq) };
                            orders[otn] = o;
                        }
                        o.TotalFee = amount.ToString("F2", CultureInfo.InvariantCulture); o.Body = biz["subject"]; o.TradeType = "F2F"; o.OpenId = "2088000000009999";
                        a = new Dictionary<string, object> { { "code", "10003" }, { "msg", "order success pay inprocess" }, { "trade_no", o.TransactionId }, { "out_trade_no", otn }, { "total_amount", o.TotalFee } };
                        break;
                    case "alipay.trade.query":
                        if (o == null) return Answer(node, app, fail("ACQ.TRADE_NOT_EXIST", "交易不存在"));
                        a = new Dictionary<string, object> { { "code", "10000" }, { "msg", "Success" }, { "trade_no", o.TransactionId }, { "out_trade_no", otn }, { "total_amount", o.TotalFee },
                            { "trade_status", o.Paid ? "TRADE_SUCCESS" : (o.Reversed ? "TRADE_CLOSED" : "WAIT_BUYER_PAY") } };
                        if (o.Paid) { a["buyer_logon_id"] = "buy***@example.com"; a["buyer_user_id"] = o.OpenId; }
                        break;
                    case "alipay.trade.cancel":
                        if (o == null) return Answer(node, app, fail("ACQ.TRADE_NOT_EXIST", "交易不存在"));
                        // Cancelling a paid trade only reports action "refund" here: the trade
                        // stays paid and nothing is added to Refunds, so later queries still give
                        // TRADE_SUCCESS and refunds are still taken. Alipay refunds the buyer and
                        // closes such a trade.
                        if (!o.Paid) o.Reversed = true;
                        a = new Dictionary<string, object> { { "code", "10000" }, { "msg", "Success" }, { "trade_no", o.TransactionId }, { "out_trade_no", otn }, { "retry_flag", "N" }, { "action", o.Paid ? "refund" : "close" } };
                        break;
                    case "alipay.trade.refund":
                        // out_request_no is required here for every refund, and a repeated one is
                        // recorded again as a new refund. Alipay needs it only for a partial
                        // refund and treats a repeated out_request_no of the same trade as the
                        // same request, not a second refund.
                        foreach (string f in new[] { "out_trade_no", "refund_amount", "out_request_no" })
                            if (string.IsNullOrEmpty(biz.GetValueOrDefault(f))) return Answer(node, app, fail("ACQ.INVALID_PARAMETER", "缺少参数" + f));
                        if (o == null) return Answer(node, app, fail("ACQ.TRADE_NOT_EXIST", "交易不存在"));
                        if (!o.Paid) return Answer(node, app, fail("ACQ.TRADE_STATUS_ERROR", "交易状态不合法"));
                        decimal refunded = o.Refunds.Sum(r => decimal.Parse(r.Split(':')[1], CultureInfo.InvariantCulture));
                        if (!decimal.TryParse(biz["refund_amount"], NumberStyles.Number, CultureInfo.InvariantCulture, out decimal ra) || ra <= 0
                            || ra + refunded > decimal.Parse(o.TotalFee, CultureInfo.InvariantCulture))
                            return Answer(node, app, fail("ACQ.REFUND_AMT_NOT_EQUAL_TOTAL", "退款金额超限"));
                        o.Refunds.Add(biz["out_request_no"] + ":" + ra.ToString("F2", CultureInfo.InvariantCulture));
                        a = new Dictionary<string, object> { { "code", "10000" }, { "msg", "Success" }, { "trade_no", o.TransactionId }, { "out_trade_no", otn },
                            { "buyer_logon_id", "buy***@example.com" }, { "fund_change", "Y" }, { "refund_fee", (refunded + ra).ToString("F2", CultureInfo.InvariantCulture) },
                            { "gmt_refund_pay", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") } };
                        break;
                    default:
                        return Answer(node, app, new Dictionary<string, object> { { "code", "40002" }, { "msg", "Invalid Arguments" }, { "sub_code", "isv.invalid-method" }, { "sub_msg", "不存在的方法名" } });
                }
            }
            return Answer(node, app, a);
        }

        /// <summary>{"node": {...}, "sign": RSA2 of the node's text with Alipay's private key}</summary>
        static string Answer(string node, string[] app, Dictionary<string, object> fields)
        {
            string nodeText = JsonSerializer.Serialize(fields, new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
            string sign = "";
            if (app != null)
            {
                using (RSA rsa = RSA.Create())
                {
                    rsa.ImportRSAPrivateKey(Convert.FromBase64String(app[3]), out _);
                    sign = Convert.ToBase64String(rsa.SignData(Encoding.UTF8.GetBytes(nodeText), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
                }
            }
            return "{\"" + node + "\":" + nodeText + ",\"sign\":\"" + sign + "\"}";
        }
    }
}
