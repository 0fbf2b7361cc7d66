// A stand-in for the payment gateways the payment plugins (parts 030 - 036) call, for this project's runs and tests:
// an HttpListener on 127.0.0.1 (--port, default 7000; or PAY_PORT) that takes each request, checks its signature
// (the merchant keys of merchants.txt) and its required fields, and answers as the gateway does for an order that is
// NOT paid: a prepay id and a code URL for a unified order, NOTPAY to a query, USERPAYING to a micropay. A refund
// request is recorded and answered. Only a test's own call (POST /_test/paid) marks an order paid. The official account's
// access token and JS-SDK jsapi ticket (/cgi-bin/token, /cgi-bin/ticket/getticket) are given for its appid and secret.
//   GET /_test/log?q=TEXT   the requests received whose text holds TEXT (one a line)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace PayGatewayStandIn
{
    class Order
    {
        public string Merchant, OutTradeNo, TransactionId, TotalFee, Attach, TradeType, OpenId, Body;
        public bool Paid, Reversed;
        public DateTime PaidAt;
        public List<string> Refunds = new List<string>();
    }

    static partial class Program
    {
        static readonly object sync = new object();
        static readonly Dictionary<string, Order> orders = new Dictionary<string, Order>();
        static readonly List<string> log = new List<string>();
        static readonly Dictionary<string, string[]> weixin = new Dictionary<string, string[]>(); // mch_id -> appid, secret, mch, key
        static int seq = 1000;
        static readonly Dictionary<string, string> tokens = new Dictionary<string, string>(); // access token -> appid
        static string NewToken(string appid) { string t = "AT" + Guid.NewGuid().ToString("N"); lock (sync) tokens[t] = appid; return t; }

        static void Main(string[] args)
        {
            int port = int.Parse(Environment.GetEnvironmentVariable("PAY_PORT") ?? "7000");
            for (int i = 0; i < args.Length - 1; i++) if (args[i] == "--port") port = int.Parse(args[i + 1]);
            foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "merchants.txt")))
            {
                string[] f = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 0 || f[0].StartsWith("#")) continue;
                if (f[0] == "weixin") weixin[f[3]] = f.Skip(1).ToArray();
                else LoadAlipay(f);
            }
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("pay gateway stand-in on 127.0.0.1:" + port);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        static void Handle(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath, body;
            using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
            string answer = "", type = "text/xml; charset=utf-8";
            int status = 200;
            try
            {
                lock (sync) log.Add(DateTime.Now.ToString("HH:mm:ss ") + ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery + " " + body.Replace("\n", " "));
                if (path == "/_test/log")
                {
                    string q = ctx.Request.QueryString["q"] ?? "";
                    lock (sync) answer = string.Join("\n", log.Where(l => l.Contains(q) && !l.Contains("/_test/")));
                    type = "text/plain; charset=utf-8";
                }
                else if (path == "/_test/paid") { answer = MarkPaid(ctx.Request.QueryString["out_trade_no"]); type = "text/plain; charset=utf-8"; }
                else if (path.StartsWith("/pay/") || path.StartsWith("/secapi/")) answer = Weixin(path, body);
                else if (path == "/connect/oauth2/authorize")
                {
                    string appid = ctx.Request.QueryString["appid"], redirect = ctx.Request.QueryString["redirect_uri"];
                    if (!weixin.Values.Any(m => m[0] == appid) || string.IsNullOrEmpty(redirect)) { status = 400; answer = "invalid appid or redirect_uri"; }
                    else
                    {
                        // The redirect comes at once with a fresh code, and response_type and
                        // scope are neither read nor checked. WeChat requires both before it
                        // redirects.
                        ctx.Response.Redirect(redirect + (redirect.Contains("?") ? "&" : "?") + "code=CODE" + Interlocked.Increment(ref seq) + "&state=" + ctx.Request.QueryString["state"]);
                        ctx.Response.Close();
                        return;
                    }
                }
                else if (path == "/sns/oauth2/access_token")
                {
                    string appid = ctx.Request.QueryString["appid"], secret = ctx.Request.QueryString["secret"], code = ctx.Request.QueryString["code"];
                    type = "application/json";
                    // Any non-empty code is accepted here, and the token and openid are built from
                    // it, so each code gives its own openid. WeChat accepts only a code it issued,
                    // only once, and answers any other code with an error.
                    answer = weixin.Values.Any(m => m[0] == appid && m[1] == secret) && !string.IsNullOrEmpty(code)
                        ? "{\"access_token\":\"AT" + code + "\",\"expires_in\":7200,\"openid\":\"o" + code + "\",\"scope\":\"snsapi_base\"}"
                        : "{\"errcode\":40125,\"errmsg\":\"invalid appsecret or code\"}";
                }
                else if (path == "/cgi-bin/token" || path == "/cgi-bin/ticket/getticket")
                {
                    // JS-SDK: an access token for the official account's appid and secret, then its jsapi ticket (one an appid)
                    string appid = ctx.Request.QueryString["appid"], token = ctx.Request.QueryString["access_token"];
                    type = "application/json";
                    // grant_type is not read here. The jsapi ticket below ignores type and is the
                    // same text for every token of an appid. WeChat requires
                    // grant_type=client_credential for a token and type=jsapi for a jsapi ticket.
                    if (path == "/cgi-bin/token") answer = weixin.Values.Any(m => m[0] == appid && m[1] == ctx.Request.QueryString["secret"])
                        ? "{\"access_token\":\"" + NewToken(appid) + "\",\"expires_in\":7200}" : "{\"errcode\":40125,\"errmsg\":\"invalid appsecret\"}";
                    else lock (sync) answer = token != null && tokens.TryGetValue(token, out appid)
                        ? "{\"errcode\":0,\"errmsg\":\"ok\",\"ticket\":\"TICKET" + appid + "\",\"expires_in\":7200}" : "{\"errcode\":40001,\"errmsg\":\"invalid credential\"}";
                }
                else if (!HandleAlipay(ctx, path, body, ref answer, ref type, ref status)) { status = 404; answer = "not found"; }
            }
            catch (Exception ex) { status = 500; answer = ex.Message; }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = type;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (ObjectDisposedException) { } // the listener answered it already (411 to a POST without a length)
        }

        /// <summary>The test's own call: the order is paid now (the buyer paid at the gateway).</summary>
        static string MarkPaid(string outTradeNo)
        {
            lock (sync)
            {
                Order o;
                if (outTradeNo == null || !orders.TryGetValue(outTradeNo, out o)) return "ORDERNOTEXIST";
                o.Paid = true;
                o.PaidAt = DateTime.Now;
                return alipay.ContainsKey(o.Merchant) ? o.TransactionId + "|" + NewNotifyId() : o.TransactionId;
            }
        }

        // ---- WeChat Pay (XML, MD5 / HMAC-SHA256 signature with the merchant's API key) ----

        static string Weixin(string path, string body)
        {
            SortedDictionary<string, string> q = WxSign.FromXml(body);
            string mch = q.GetValueOrDefault("mch_id");
            if (mch == null || !weixin.ContainsKey(mch)) return WxSign.Fail("mch_id参数错误");
            string[] m = weixin[mch];
            if (q.GetValueOrDefault("appid") != m[0]) return WxSign.Fail("appid和mch_id不匹配");
            if (!q.ContainsKey("sign") || q["sign"] != WxSign.Sign(q, m[3])) return WxSign.Fail("签名错误");
            if (string.IsNullOrEmpty(q.GetValueOrDefault("nonce_str"))) return WxSign.Fail("缺少参数nonce_str");
            SortedDictionary<string, string> a = new SortedDictionary<string, string>(StringComparer.Ordinal)
            { { "return_code", "SUCCESS" }, { "return_msg", "OK" }, { "appid", m[0] }, { "mch_id", mch }, { "nonce_str", Guid.NewGuid().ToString("N") } };
            lock (sync)
            {
                Order o = null;
                string otn = q.GetValueOrDefault("out_trade_no"), tid = q.GetValueOrDefault("transaction_id");
                if (!string.IsNullOrEmpty(tid)) o = orders.Values.FirstOrDefault(x => x.TransactionId == tid && x.Merchant == mch);
                else if (!string.IsNullOrEmpty(otn) && orders.TryGetValue(otn, out Order x2) && x2.Merchant == mch) o = x2;
                switch (path)
                {
                    case "/pay/unifiedorder":
                    case "/pay/micropay":
                        {
                            bool micro = path == "/pay/micropay";
                            string tradeType = micro ? "MICROPAY" : q.GetValueOrDefault("trade_type");
                            foreach (string f in micro ? new[] { "body", "out_trade_no", "total_fee", "spbill_create_ip", "auth_code" }
                                                      : new[] { "body", "out_trade_no", "total_fee", "spbill_create_ip", "notify_url", "trade_type" })
                                if (string.IsNullOrEmpty(q.GetValueOrDefault(f))) return WxSign.Fail("缺少参数" + f);
                            if (tradeType == "JSAPI" && string.IsNullOrEmpty(q.GetValueOrDefault("openid"))) return WxSign.Fail("JSAPI支付必须传openid");
                            if (tradeType == "NATIVE" && string.IsNullOrEmpty(q.GetValueOrDefault("product_id"))) return WxSign.Fail("NATIVE支付必须传product_id");
                            if (!int.TryParse(q["total_fee"], out int fee) || fee <= 0) return WxSign.Fail("total_fee参数错误");
                            if (o != null && o.Paid) return WxSign.Result(a, m[3], "ORDERPAID", "该订单已支付");
                            if (o == null)
                            {
                                o = new Order { Merchant = mch, OutTradeNo = otn, TransactionId = "42000" + DateTime.Now.ToString("yyyyMMddHHmmss") + Interlocked.Increment(ref seq) };
                                orders[otn] = o;
                            }
                            o.TotalFee = q["total_fee"]; o.Attach = q.GetValueOrDefault("attach") ?? ""; o.TradeType = tradeType; o.Body = q["body"];
                            o.OpenId = q.GetValueOrDefault("openid") ?? ("o" + mch + "buyer");
                            if (micro) return WxSign.Result(a, m[3], "USERPAYING", "需要用户输入支付密码");
                            a["result_code"] = "SUCCESS";
                            a["trade_type"] = tradeType;
                            a["prepay_id"] = "wx" + DateTime.Now.ToString("ddHHmmss") + o.TransactionId;
                            if (tradeType == "NATIVE") a["code_url"] = "weixin://wxpay/bizpayurl?pr=" + o.TransactionId.Substring(o.TransactionId.Length - 7);
                            break;
                        }
                    case "/pay/orderquery":
                        if (o == null) return WxSign.Result(a, m[3], "ORDERNOTEXIST", "此交易订单号不存在");
                        a["result_code"] = "SUCCESS";
                        a["out_trade_no"] = o.OutTradeNo;
                        a["attach"] = o.Attach;
                        a["total_fee"] = o.TotalFee;
                        a["trade_type"] = o.TradeType;
                        a["trade_state"] = o.Paid ? (o.Refunds.Count > 0 ? "REFUND" : "SUCCESS") : (o.Reversed ? "REVOKED" : (o.TradeType == "MICROPAY" ? "USERPAYING" : "NOTPAY"));
                        a["trade_state_desc"] = o.Paid ? "支付成功" : "订单未支付";
                        if (o.Paid)
                        {
                            a["transaction_id"] = o.TransactionId;
                            a["openid"] = o.OpenId;
                            a["time_end"] = o.PaidAt.ToString("yyyyMMddHHmmss");
                            a["bank_type"] = "CFT";
                            a["cash_fee"] = o.TotalFee;
                        }
                        break;
                    case "/secapi/pay/reverse":
                        if (o == null) return WxSign.Result(a, m[3], "ORDERNOTEXIST", "此交易订单号不存在");
                        // Reversing a paid order changes nothing here, so it stays paid and can
                        // still be refunded. WeChat Pay refunds the buyer when it reverses an
                        // order that was paid.
                        if (!o.Paid) o.Reversed = true;
                        a["result_code"] = "SUCCESS";
                        a["recall"] = "N";
                        break;
                    // The client certificate that WeChat Pay demands on its secapi paths is not
                    // checked here. A correctly signed request is enough.
                    case "/secapi/pay/refund":
                        foreach (string f in new[] { "out_refund_no", "total_fee", "refund_fee" })
                            if (string.IsNullOrEmpty(q.GetValueOrDefault(f))) return WxSign.Fail("缺少参数" + f);
                        if (o == null) return WxSign.Result(a, m[3], "ORDERNOTEXIST", "此交易订单号不存在");
                        if (!o.Paid) return WxSign.Result(a, m[3], "TRADE_STATE_ERROR", "订单状态错误：订单未支付");
                        if (q["total_fee"] != o.TotalFee) return WxSign.Result(a, m[3], "INVALID_REQUEST", "订单金额与原订单不符");
                        if (!int.TryParse(q["refund_fee"], out int rf) || rf <= 0 || rf + o.Refunds.Sum(x => int.Parse(x.Split(':')[1])) > int.Parse(o.TotalFee))
                            return WxSign.Result(a, m[3], "NOTENOUGH", "退款金额大于可退金额");
                        string refundId = "50000" + DateTime.Now.ToString("yyyyMMddHHmmss") + Interlocked.Increment(ref seq);
                        o.Refunds.Add(q["out_refund_no"] + ":" + rf + ":" + refundId);
                        a["result_code"] = "SUCCESS";
                        a["transaction_id"] = o.TransactionId;
                        a["out_trade_no"] = o.OutTradeNo;
                        a["out_refund_no"] = q["out_refund_no"];
                        a["refund_id"] = refundId;
                        a["refund_fee"] = rf.ToString();
                        a["total_fee"] = o.TotalFee;
                        break;
                    default:
                        return WxSign.Fail("未知的接口" + path);
                }
            }
            return WxSign.ToXml(a, m[3]);
        }
    }

    static class WxSign
    {
        public static SortedDictionary<string, string> FromXml(string xml)
        {
            SortedDictionary<string, string> d = new SortedDictionary<string, string>(StringComparer.Ordinal);
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);
            foreach (System.Xml.XmlNode n in doc.DocumentElement.ChildNodes) if (n is System.Xml.XmlElement) d[n.Name] = n.InnerText;
            return d;
        }

        public static string Sign(SortedDictionary<string, string> d, string key)
        {
            string s = string.Join("&", d.Where(p => p.Key != "sign" && p.Value != "").Select(p => p.Key + "=" + p.Value)) + "&key=" + key;
            byte[] hash = d.GetValueOrDefault("sign_type") == "HMAC-SHA256"
                ? new System.Security.Cryptography.HMACSHA256(Encoding.UTF8.GetBytes(key)).ComputeHash(Encoding.UTF8.GetBytes(s))
                : System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(s));
            return Convert.ToHexString(hash);
        }

        public static string ToXml(SortedDictionary<string, string> d, string key)
        {
            if (key != null) d["sign"] = Sign(d, key);
            return "<xml>" + string.Concat(d.Select(p => "<" + p.Key + "><![CDATA[" + p.Value + "]]></" + p.Key + ">")) + "</xml>";
        }

        public static string Fail(string msg)
        {
            return ToXml(new SortedDictionary<string, string> { { "return_code", "FAIL" }, { "return_msg", msg } }, null);
        }

        public static string Result(SortedDictionary<string, string> a, string key, string errCode, string errDes)
        {
            a["result_code"] = "FAIL";
            a["err_code"] = errCode;
            a["err_code_des"] = errDes;
            return ToXml(a, key);
        }
    }
}
