/*
 * Drives the WeChat Pay plugin pages of a running site over HTTP and checks what reaches the
 * payment gateway named by PRINENOR_PAY_URL. Members get in through a member-centre cookie that is
 * built directly, and admins through SiteClient.SignIn. The gateway's /_test/log endpoint returns
 * the requests it received that match a query, and /_test/paid marks a trade paid and answers with
 * its transaction number. The site learns of a payment in two ways: Notify posts a signed XML
 * callback to notify_url.aspx, or the pages query the gateway. Amounts leave the site in integer
 * cents and are checked that way in the logged XML.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using PRINENOR.Tests;
using Xunit;

namespace PRINENOR.Modules.Plugins.Payment.Tests
{
    /// <summary>
    /// WeChat Pay plugins (030 - 033) on the running site, with the gateway stand-in (stubs/PayGateway, PRINENOR_PAY_URL,
    /// default http://127.0.0.1:7000) and the merchant account that db/030_payment_weixin.sql and the stand-in share.
    /// A member starts payments as 027's wallet charge does (the interface's order_pay URL with ordertype, bizno, total_fee).
    /// </summary>
    [Collection("payment")]
    public class WeixinPayTests
    {
        /// <summary>
        /// The trailing slash is trimmed so that appending "/_test/..." yields a single slash.
        /// </summary>
        private static readonly string Gateway = (Environment.GetEnvironmentVariable("PRINENOR_PAY_URL") ?? "http://127.0.0.1:7000").TrimEnd('/');
        /// <summary>
        /// This is the API key that signs the callbacks Notify builds and that the config test
        /// saves.
        /// </summary>
        private const string Key = "PRINENORpaytestkey00000000000001";
        private static readonly HttpClient gateway = new HttpClient();

        /// <summary>
        /// Returns uppercase hex, two characters per byte, 32 in all. This matches the sign format
        /// asserted at the unified order and the one the callbacks carry.
        /// </summary>
        private static string Md5(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(s))) sb.Append(b.ToString("X2"));
            return sb.ToString();
        }

        /// <summary>A member signed in as /mycenter/login.aspx does it (member 0070000001, no password: mobile's last six digits).</summary>
        private static SiteClient Member()
        {
            SiteClient c = new SiteClient();
            // The cookie value is the member number, a bar, and an MD5 over the MD5 of the
            // password digits plus a fixed suffix. This is how the site recognises a signed-in
            // member without a login request.
            c.Cookies.Add(new Uri(SiteClient.BaseUrl), new Cookie("YINGSMMS_MYCENTER", "0070000001|" + Md5(Md5("070001") + "|www.dalrora.com")));
            return c;
        }

        /// <summary>
        /// The query is escaped so that values with slashes, such as "/secapi/pay/refund", reach
        /// the log filter intact.
        /// </summary>
        private static string GatewayLog(string q) { return gateway.GetStringAsync(Gateway + "/_test/log?q=" + Uri.EscapeDataString(q)).Result; }

        /// <summary>Starts a native (QR) payment; returns the order number.</summary>
        private static string StartNative(SiteClient member, string fee)
        {
            member.Get("/plugins/payment/weixin/native/order_pay.aspx?ordertype=1&bizno=&total_fee=" + fee);
            // order_pay answers with a redirect rather than a page. The order number is taken from
            // the Location header, and an empty string comes back when no out_trade_no of word
            // characters is present.
            Assert.Equal(HttpStatusCode.Found, member.Status);
            return Regex.Match(member.Location, "out_trade_no=(\\w+)").Groups[1].Value;
        }

        private static string Notify(string outTradeNo, string transactionId, bool rightKey)
        {
            // The ordinal comparer sorts the keys by character code. The signature joins the
            // fields in that order, and the site must use the same order to verify it.
            SortedDictionary<string, string> d = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                { "appid", "wx030e90c0b64e386d" }, { "mch_id", "1900000109" }, { "nonce_str", Guid.NewGuid().ToString("N") },
                { "out_trade_no", outTradeNo }, { "transaction_id", transactionId }, { "trade_type", "NATIVE" },
                { "result_code", "SUCCESS" }, { "return_code", "SUCCESS" }, { "openid", "oBuyer" }
            };
            StringBuilder s = new StringBuilder();
            // Each pair is followed by "&", so appending "key=" below gives
            // "appid=...&...&trade_type=NATIVE&key=<key>".
            foreach (var p in d) s.Append(p.Key + "=" + p.Value + "&");
            // The sign is added only after the string is built, so it is not part of its own
            // input. With the wrong key the site must refuse the callback.
            d["sign"] = Md5(s + "key=" + (rightKey ? Key : "wrongkey"));
            StringBuilder xml = new StringBuilder("<xml>");
            // Every field, the sign included, is wrapped in CDATA and written in sorted order.
            foreach (var p in d) xml.Append("<" + p.Key + "><![CDATA[" + p.Value + "]]></" + p.Key + ">");
            // The post goes to the site, not to the gateway, and the shared HttpClient is used
            // only as transport. The site's reply body is returned for the caller to check.
            HttpResponseMessage r = gateway.PostAsync(SiteClient.BaseUrl + "/plugins/payment/weixin/notify_url.aspx",
                new StringContent(xml + "</xml>", Encoding.UTF8, "text/xml")).Result;
            return r.Content.ReadAsStringAsync().Result;
        }

        /// <summary>The buyer pays at the gateway (the test's own call), then the gateway's signed notify comes.</summary>
        private static string Pay(string outTradeNo)
        {
            // The answer of /_test/paid is the transaction number the gateway gave the trade, and
            // it is reused in the callback.
            string transactionId = gateway.PostAsync(Gateway + "/_test/paid?out_trade_no=" + outTradeNo, new StringContent("")).Result.Content.ReadAsStringAsync().Result;
            Assert.Contains("SUCCESS", Notify(outTradeNo, transactionId, true));
            return transactionId;
        }

        [Fact]
        public void Config_KeysSavedAndReadBack_EmptyKeyRefused()
        {
            SiteClient admin = new SiteClient();
            Assert.True(admin.SignIn());
            Dictionary<string, string> form = new Dictionary<string, string>
            {
                { "hfKey", "weixin" }, { "txtAppID", "wx030e90c0b64e386d" }, { "txtAppSecret", "9cb6402d73d49caca68edda3dc9678b4" },
                { "txtMerchantID", "1900000109" }, { "txtAPIKey", Key }, { "txtSSLCertPath", "/etc/weixin/apiclient_cert.p12" }, { "txtSSLCertPassword", "1900000109" }
            };
            // The shared page's form is keyed by hfKey "weixin", and a successful save answers
            // exactly "ok".
            Assert.Equal("ok", admin.Post("/plugins/payment/weixin/config.aspx?act=save", form));
            Assert.Contains("/etc/weixin/apiclient_cert.p12", admin.Get("/plugins/payment/weixin/config.aspx"));
            // 030 writes every mode's table: the native plugin's own page reads the same
            Assert.Contains("/etc/weixin/apiclient_cert.p12", admin.Get("/plugins/payment/weixin/native/config.aspx?interfaceID=weixin_NATIVE"));

            // the JSAPI and native plugins' own pages save their own mode's settings
            foreach (string mode in new[] { "jsapi", "native" })
            {
                form["hfKey"] = "weixin_" + mode.ToUpper();
                // Each mode gets its own certificate path, so reading it back proves the mode
                // saved its own row and not the shared one.
                form["txtSSLCertPath"] = "/etc/weixin/" + mode + ".p12";
                Assert.Equal("ok", admin.Post("/plugins/payment/weixin/" + mode + "/config.aspx?act=save", form));
                Assert.Contains("/etc/weixin/" + mode + ".p12", admin.Get("/plugins/payment/weixin/" + mode + "/config.aspx?interfaceID=weixin_" + mode.ToUpper()));
                // The blank AppID is refused, then restored so that the next loop pass starts from
                // a valid form.
                form["txtAppID"] = "";
                Assert.Contains("“公众号AppID”不能为空", admin.Post("/plugins/payment/weixin/" + mode + "/config.aspx?act=save", form));
                form["txtAppID"] = "wx030e90c0b64e386d";
            }

            form["hfKey"] = "weixin";
            form["txtAPIKey"] = "";
            Assert.Contains("“API密钥”不能为空", admin.Post("/plugins/payment/weixin/config.aspx?act=save", form));
            // An unknown act answers with this exact message instead of acting on the form.
            Assert.Equal("未知的参数值：act=delete", admin.Post("/plugins/payment/weixin/config.aspx?act=delete", form));
        }

        [Fact]
        public void NativePay_SignedRequestReachesGateway_QRCodeShown_OrderUnpaid()
        {
            SiteClient member = Member();
            string orderNo = StartNative(member, "8.00");
            string page = member.Get("/plugins/payment/weixin/native/order_pay_native.aspx?out_trade_no=" + orderNo);
            Assert.Contains(">8.00<", page);
            // The QR image's src is HTML-encoded in the attribute and carries the payment link
            // URL-encoded in its data parameter.
            string qr = Regex.Match(page, "src=\"(MakeQRCode.aspx\\?data=[^\"]+)\"").Groups[1].Value;
            Assert.Contains("weixin%3a%2f%2fwxpay", qr);
            // HtmlDecode turns "&amp;" back into "&" so the image request gets its real query
            // string.
            member.Get("/plugins/payment/weixin/native/" + WebUtility.HtmlDecode(qr));
            Assert.Equal(HttpStatusCode.OK, member.Status);

            string request = GatewayLog(orderNo);
            Assert.Contains("/pay/unifiedorder", request);
            // The fee is sent in cents: 8.00 becomes 800.
            Assert.Contains("<total_fee><![CDATA[800]]></total_fee>", request);
            // The sign must be 32 uppercase hex digits, the same form as Md5 above.
            Assert.Matches("<sign><!\\[CDATA\\[[0-9A-F]{32}\\]\\]></sign>", request);
            // the gateway answers the order is not paid
            Assert.Equal("error", member.Get("/plugins/payment/weixin/native/order_pay_native.aspx?act=queryOrder&out_trade_no=" + orderNo));

            // A zero fee and an unknown order type are both refused before any order is started.
            Assert.Contains("参数[totalFee]的值无效", member.Get("/plugins/payment/weixin/native/order_pay.aspx?ordertype=1&bizno=&total_fee=0"));
            Assert.Contains("参数[ordertype]的值无效", member.Get("/plugins/payment/weixin/native/order_pay.aspx?ordertype=9&bizno=&total_fee=1"));
        }

        [Fact]
        public void NativePay_MillionsWithCents_ExactFeeInCentsSent()
        {
            SiteClient member = Member();
            string orderNo = StartNative(member, "1234567.89");
            member.Get("/plugins/payment/weixin/native/order_pay_native.aspx?out_trade_no=" + orderNo);
            // 1234567.89 is sent as 123456789 cents exactly, with no rounding lost at this size.
            Assert.Contains("<total_fee><![CDATA[123456789]]></total_fee>", GatewayLog(orderNo));
        }

        [Fact]
        public void Notify_SignedMarksPaid_WrongSignatureRefused_ReturnPageShowsResult()
        {
            SiteClient member = Member();
            string orderNo = StartNative(member, "6.00");
            member.Get("/plugins/payment/weixin/native/order_pay_native.aspx?out_trade_no=" + orderNo);

            // The callback signed with the wrong key is refused, and the return page then finds no
            // order for that transaction number, so nothing was recorded.
            Assert.Contains("签名无效", Notify(orderNo, "4200000000", false));
            Assert.Contains("未查询到有效的微信支付订单", member.Get("/plugins/payment/weixin/native/return_url.aspx?weixin_trade_no=4200000000"));

            string transactionId = Pay(orderNo);
            // Once paid, a query answers "ok|" followed by the gateway's transaction number.
            Assert.Equal("ok|" + transactionId, member.Get("/plugins/payment/weixin/native/order_pay_native.aspx?act=queryOrder&out_trade_no=" + orderNo));
            string result = member.Get("/plugins/payment/weixin/native/return_url.aspx?weixin_trade_no=" + transactionId);
            Assert.Contains("支付成功", result);
            Assert.Contains(orderNo, result);
            Assert.Contains("6.00", result);
            // a paid order leaves the temporary orders: it is not paid twice
            Assert.Contains("临时支付订单不存在", member.Get("/plugins/payment/weixin/native/order_pay_native.aspx?out_trade_no=" + orderNo));
        }

        [Fact]
        public void Refund_ReachesGateway_AnswerRecorded_OverAmountRefused()
        {
            SiteClient member = Member();
            string orderNo = StartNative(member, "10.00");
            member.Get("/plugins/payment/weixin/native/order_pay_native.aspx?out_trade_no=" + orderNo);
            Pay(orderNo);

            SiteClient admin = new SiteClient();
            Assert.True(admin.SignIn());
            // The refund page takes its suggested amount from the middle field of detail_data:
            // here 4.00.
            string page = admin.Get("/plugins/payment/weixin/order_refund.aspx?unified_order_no=" + orderNo + "&batch_no=1&batch_num=1&detail_data=x^4.00^reason");
            Assert.Contains("value=\"4.00\"", page);
            Dictionary<string, string> form = new Dictionary<string, string> { { "txtRefundFee", "11.00" }, { "hfPayonlineOrderNo", orderNo } };
            // 11.00 is refused because it is more than the 10.00 paid; the message shows the paid
            // amount.
            Assert.Contains("退款金额不能大于支付金额（10.00）", admin.Post("/plugins/payment/weixin/order_refund.aspx?act=save", form));
            form["txtRefundFee"] = "";
            Assert.Contains("退款金额无效", admin.Post("/plugins/payment/weixin/order_refund.aspx?act=save", form));

            form["txtRefundFee"] = "4.00";
            string answer = admin.Post("/plugins/payment/weixin/order_refund.aspx?act=save", form);
            // The answer is "ok|" followed by the refund number, which Substring(3) takes out.
            Assert.StartsWith("ok|", answer);
            string request = GatewayLog("/secapi/pay/refund");
            Assert.Contains("<out_refund_no><![CDATA[" + answer.Substring(3) + "]]>", request);
            // 4.00 is sent as 400 cents.
            Assert.Contains("<refund_fee><![CDATA[400]]></refund_fee>", request);
        }

        [Fact]
        public void JsapiPay_OpenIdFromAuthorization_PrepayIdInJsParameters()
        {
            SiteClient member = Member();
            member.Get("/plugins/payment/weixin/jsapi/order_pay.aspx?ordertype=1&bizno=&total_fee=3.00");
            // Without an openid the JSAPI page first sends the member to the page that fetches
            // one, and that page sends them on to the gateway's authorize URL.
            Assert.EndsWith("order_pay_getOpenID.aspx", member.Location);
            member.Get("/plugins/payment/weixin/jsapi/order_pay_getOpenID.aspx");
            Assert.StartsWith(Gateway + "/connect/oauth2/authorize", member.Location);
            // the member agrees at the authorization page, which sends the browser back with a code
            HttpClient browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            string back = browser.GetAsync(member.Location).Result.Headers.Location.ToString();
            // The base URL is cut off to give the path that SiteClient expects. This assumes the
            // authorize answer sends the browser back under SiteClient.BaseUrl.
            member.Get(back.Substring(SiteClient.BaseUrl.Length));
            // With the code the site learns the openid and redirects to the JSAPI pay page. On
            // failure the assert message shows where it went instead.
            Match m = Regex.Match(member.Location ?? "", "order_pay_jsapi.aspx\\?out_trade_no=(\\w+)&openid=(\\w+)");
            Assert.True(m.Success, member.Location);

            // m.Value is the relative "order_pay_jsapi.aspx?..." path matched above, so it is
            // requested under the jsapi folder.
            string page = member.Get("/plugins/payment/weixin/jsapi/" + m.Value);
            Assert.Contains(">3.00<", page);
            Assert.Matches("\"package\":\"prepay_id=wx\\d+", page);
            // The unified order for this trade must carry the openid that the authorization gave
            // the page.
            Assert.Contains("<openid><![CDATA[" + m.Groups[2].Value + "]]>", GatewayLog(m.Groups[1].Value));

            // the page's script goes to return_url, which asks the gateway: unpaid until the buyer pays (the test's own call)
            Assert.Contains("未查询到有效的微信支付订单", member.Get("/plugins/payment/weixin/jsapi/return_url.aspx?out_trade_no=" + m.Groups[1].Value));
            string transactionId = gateway.PostAsync(Gateway + "/_test/paid?out_trade_no=" + m.Groups[1].Value, new StringContent("")).Result.Content.ReadAsStringAsync().Result;
            // After /_test/paid, return_url asks the gateway again and now finds the payment.
            Assert.Contains("支付成功", member.Get("/plugins/payment/weixin/jsapi/return_url.aspx?out_trade_no=" + m.Groups[1].Value));
            Assert.Contains("3.00", member.Get("/plugins/payment/weixin/jsapi/return_url.aspx?out_trade_no=" + m.Groups[1].Value));
            // the paid order keeps the platform's transaction number, which the refund page sends back
            SiteClient admin = new SiteClient();
            Assert.True(admin.SignIn());
            // The refund form holds the transaction number that /_test/paid returned.
            Assert.Contains("value=\"" + transactionId + "\"", admin.Get("/plugins/payment/weixin/order_refund.aspx?unified_order_no=" + m.Groups[1].Value + "&batch_no=1&batch_num=1&detail_data=x^1.00^reason"));
        }

        [Fact]
        public void Micropay_BuyerNotPaying_OrderReversed_EmptyAuthCodeRefused()
        {
            SiteClient admin = new SiteClient();
            Assert.True(admin.SignIn());
            // The whole-number total_fee of 5 is shown with two decimals.
            Assert.Contains("value=\"5.00\"", admin.Get("/plugins/payment/weixin/micropay/order_pay.aspx?total_fee=5&memberID=0070000001&biztype=2"));
            Dictionary<string, string> form = new Dictionary<string, string>
                { { "txtTotalFee", "5.00" }, { "txtAuthCode", "" }, { "hfMemberID", "0070000001" }, { "hfBizType", "2" } };
            Assert.Contains("付款码不能为空", admin.Post("/plugins/payment/weixin/micropay/order_pay.aspx?act=save", form));

            form["txtAuthCode"] = "134567890123456789";
            // The buyer never pays in this test, so the site answers "用户未完成支付".
            string answer = admin.Post("/plugins/payment/weixin/micropay/order_pay.aspx?act=save", form);
            Assert.Contains("用户未完成支付", answer);
            string log = GatewayLog("134567890123456789");
            // The order number is read from the logged pay request that carried the auth code,
            // then used to find the reverse call for that order.
            string orderNo = Regex.Match(log, "<out_trade_no><!\\[CDATA\\[(\\w+)\\]\\]>").Groups[1].Value;
            Assert.Contains("/secapi/pay/reverse", GatewayLog(orderNo));
        }
    }
}
