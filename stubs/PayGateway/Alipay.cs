// The Alipay side of the gateway stand-in (see Program.cs): the MD5-signed gateway (gateway.do) of the instant-pay
// (PC and WAP) and refund services, and notify_verify. An order is answered with the cashier page, not paid; a refund
// request is recorded and answered as accepted. POST /_test/paid marks an order paid and gives "trade_no|notify_id";
// POST /_test/refunded?batch_no= gives "notify_id|result_details" for the refund's notify (both only for the test's own call).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace PayGatewayStandIn
{
    static partial class Program
    {
        static readonly Dictionary<string, string[]> alipay = new Dictionary<string, string[]>(); // partner -> partner, seller account, key
        static readonly HashSet<string> notifyIds = new HashSet<string>();
        static readonly Dictionary<string, string> refundBatches = new Dictionary<string, string>(); // batch_no -> detail_data

        static void LoadAlipay(string[] f)
        {
            if (f[0] == "alipay") alipay[f[1]] = f.Skip(1).ToArray();
            if (f[0] == "alipay-app") alipayApps[f[1]] = f.Skip(1).ToArray();
        }

        static string NewNotifyId()
        {
            string id = Guid.NewGuid().ToString("N");
            notifyIds.Add(id);
            return id;
        }

        public static string AlipaySign(IEnumerable<KeyValuePair<string, string>> p, string key)
        {
            string s = string.Join("&", p.Where(x => x.Key != "sign" && x.Key != "sign_type" && !string.IsNullOrEmpty(x.Value))
                .OrderBy(x => x.Key, StringComparer.Ordinal).Select(x => x.Key + "=" + x.Value));
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s + key))).ToLowerInvariant();
        }

        static bool HandleAlipay(HttpListenerContext ctx, string path, string body, ref string answer, ref string type, ref int status)
        {
            type = "text/html; charset=utf-8";
            if (path == "/_test/refunded")
            {
                lock (sync)
                {
                    string batch = ctx.Request.QueryString["batch_no"];
                    if (batch == null || !refundBatches.TryGetValue(batch, out string detail)) { answer = "BATCH_NOT_EXIST"; return true; }
                    string[] d = detail.Split('^');
                    answer = NewNotifyId() + "|" + d[0] + "^" + d[1] + "^SUCCESS";
                }
                return true;
            }
            if (path != "/gateway.do") return false;
            Dictionary<string, string> q = new Dictionary<string, string>();
            foreach (string k in ctx.Request.QueryString.AllKeys) if (k != null) q[k] = ctx.Request.QueryString[k];
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=', 2);
                q[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
            }
            if (q.ContainsKey("method") && q.ContainsKey("app_id"))
            {
                answer = OpenApi(q);
                type = "application/json; charset=utf-8";
                return true;
            }
            string service = q.GetValueOrDefault("service"), partner = q.GetValueOrDefault("partner");
            if (partner == null || !alipay.TryGetValue(partner, out string[] m)) { answer = Error("ILLEGAL_PARTNER"); return true; }
            lock (sync)
            {
                if (service == "notify_verify")
                {
                    answer = notifyIds.Contains(q.GetValueOrDefault("notify_id") ?? "") ? "true" : "false";
                    type = "text/plain; charset=utf-8";
                    return true;
                }
                if (q.GetValueOrDefault("sign_type") != "MD5" || q.GetValueOrDefault("sign") != AlipaySign(q, m[2])) { answer = Error("ILLEGAL_SIGN"); return true; }
                switch (service)
                {
                    case "create_direct_pay_by_user":
                    case "alipay.wap.create.direct.pay.by.user":
                        {
                            foreach (string f in new[] { "out_trade_no", "subject", "total_fee", "seller_id", "payment_type", "notify_url" })
                                if (string.IsNullOrEmpty(q.GetValueOrDefault(f))) { answer = Error("ILLEGAL_ARGUMENT: " + f); return true; }
                            if (q["seller_id"] != partner) { answer = Error("SELLER_NOT_IN_SPECIFIED_SELLERS"); return true; }
                            if (!decimal.TryParse(q["total_fee"], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out decimal fee) || fee <= 0)
                            { answer = Error("TOTAL_FEE_EXCEED"); return true; }
                            string otn = q["out_trade_no"];
                            if (!orders.TryGetValue(otn, out Order o))
                            {
                                o = new Order { Merchant = partner, OutTradeNo = otn, TransactionId = DateTime.Now.ToString("yyyyMMdd") + "21001004" + Interlocked.Increment(ref seq) };
                                orders[otn] = o;
                            }
                            if (o.Paid) { answer = Error("TRADE_HAS_SUCCESS"); return true; }
                            o.TotalFee = fee.ToString("F2", System.Globalization.CultureInfo.InvariantCulture); o.Body = q["subject"]; o.TradeType = service;
                            answer = "<html><head><meta charset=\"utf-8\"><title>支付宝 - 收银台</title></head><body><h3>支付宝收银台</h3>"
                                + "<p>订单：" + WebUtility.HtmlEncode(otn) + "</p><p>商品：" + WebUtility.HtmlEncode(o.Body) + "</p><p>应付金额：" + o.TotalFee
                                + " 元</p><p>状态：等待付款</p></body></html>";
                            return true;
                        }
                    case "refund_fastpay_by_platform_pwd":
                        {
                            foreach (string f in new[] { "batch_no", "batch_num", "detail_data", "refund_date", "seller_user_id", "notify_url" })
                                if (string.IsNullOrEmpty(q.GetValueOrDefault(f))) { answer = Error("ILLEGAL_ARGUMENT: " + f); return true; }
                            // Only the first refund item is read. detail_data may hold several
                            // trade_no^amount^reason items joined by #, but splitting on ^ alone
                            // looks up just the first trade. batch_num is not compared with the
                            // item count, unlike Alipay, which refunds every item of the batch.
                            string[] d = q["detail_data"].Split('^');
                            Order o = orders.Values.FirstOrDefault(x => x.TransactionId == d[0] && x.Merchant == partner);
                            if (d.Length < 3 || o == null) { answer = Error("TRADE_NOT_EXIST"); return true; }
                            if (!o.Paid) { answer = Error("TRADE_STATUS_NOT_AVAILD"); return true; }
                            // The amount is compared with the order total alone, so earlier
                            // refunds of the same trade are not subtracted. Alipay refuses a
                            // refund beyond what is left to refund.
                            if (!decimal.TryParse(d[1], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out decimal amount)
                                || amount <= 0 || amount > decimal.Parse(o.TotalFee, System.Globalization.CultureInfo.InvariantCulture))
                            { answer = Error("REFUND_AMOUNT_NOT_VALID"); return true; }
                            refundBatches[q["batch_no"]] = q["detail_data"];
                            o.Refunds.Add(q["batch_no"] + ":" + d[1]);
                            answer = "<html><head><meta charset=\"utf-8\"><title>支付宝 - 退款</title></head><body><h3>退款申请已受理</h3><p>批次号："
                                + WebUtility.HtmlEncode(q["batch_no"]) + "</p><p>请卖家输入支付密码确认退款。</p></body></html>";
                            return true;
                        }
                    default:
                        answer = Error("ILLEGAL_SERVICE");
                        return true;
                }
            }
        }

        static string Error(string code)
        {
            return "<html><head><meta charset=\"utf-8\"><title>支付宝 - 错误</title></head><body><h3>错误代码：" + WebUtility.HtmlEncode(code) + "</h3></body></html>";
        }
    }
}
