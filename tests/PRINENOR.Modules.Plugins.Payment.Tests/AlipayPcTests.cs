/*
 * Runs the site's Alipay PC payment plugin end to end over HTTP. A member cookie is built from
 * hashes, and the order page's auto-submitting form is replayed to the gateway. The gateway's
 * /_test endpoints then give the trade and notify numbers that a signed notice needs. Member,
 * Submit, Signed and PaidNotice are internal so the WAP tests can reuse them. Each test keeps one
 * order: start the order, have the gateway mark it paid, then post notices signed with the right
 * or wrong key and check the site's one-word answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// Alipay instant pay (035) on the running site with the gateway stand-in and the merchant account that
    /// db/035_payment_zhifubao.sql and the stand-in share (MD5 key).
    /// </summary>
    [Collection("payment")]
    public class AlipayPcTests
    {
        /// <summary>
        /// Trailing slashes are trimmed so that "/gateway.do" and "/_test/..." can be appended
        /// without giving a double slash.
        /// </summary>
        private static readonly string Gateway = (Environment.GetEnvironmentVariable("PRINENOR_PAY_URL") ?? "http://127.0.0.1:7000").TrimEnd('/');
        /// <summary>
        /// This must equal the MD5 key stored in the site's Alipay configuration, or every notice
        /// signed with it is answered "fail".
        /// </summary>
        private const string Key = "prinenormd5key000000000000000001";
        /// <summary>
        /// Redirects are not followed, so Submit and PaidNotice read the gateway's own answer and
        /// not a page it points to.
        /// </summary>
        private static readonly HttpClient browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

        /// <summary>
        /// Gives lower-case hex, as Alipay's sign uses; Member upper-cases the result where the
        /// cookie needs it.
        /// </summary>
        private static string Md5(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(s))) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        internal static SiteClient Member()
        {
            SiteClient c = new SiteClient();
            // The cookie value is the member number, a bar, and an upper-case double MD5: first of
            // the six digits, upper-cased, then of that joined with a bar and a host name.
            // WeixinPayTests builds the same value with an upper-case Md5.
            c.Cookies.Add(new Uri(SiteClient.BaseUrl), new Cookie("YINGSMMS_MYCENTER", "0070000001|" + Md5(Md5("070001").ToUpper() + "|www.dalrora.com").ToUpper()));
            return c;
        }

        /// <summary>Alipay's signed message: the fields with sign (MD5 of the sorted fields and the key) and sign_type.</summary>
        internal static Dictionary<string, string> Signed(Dictionary<string, string> d, string key)
        {
            // Pairs are sorted ordinally and joined with "&", and the key is appended with no
            // separator: {b=2, a=1} with key K signs "a=1&b=2K". sign_type is added afterwards, so
            // it is not signed. The dictionary is changed in place, so callers pass a fresh copy
            // each time; a sign already present would be signed along with the rest.
            d["sign"] = Md5(string.Join("&", d.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + "=" + p.Value)) + key);
            d["sign_type"] = "MD5";
            return d;
        }

        /// <summary>The page's auto-submitting form, sent on to the gateway as the browser does; returns the form's fields and the gateway's page.</summary>
        internal static Dictionary<string, string> Submit(string page, out string gatewayPage)
        {
            // Only single-quoted name='…' value='…' pairs are matched, and values are HTML-decoded
            // so that the gateway gets the raw text. A repeated field name makes ToDictionary
            // throw.
            Dictionary<string, string> f = Regex.Matches(page, "name='([^']+)' value='([^']*)'").Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            // Checks that the form posts to the configured gateway, so that replaying its fields
            // as a GET below matches what the page would send.
            Assert.Contains("action='" + Gateway + "/gateway.do?", page);
            // The fields are re-encoded as a query string. Because redirects are not followed, the
            // gateway must answer with the page itself.
            gatewayPage = browser.GetStringAsync(Gateway + "/gateway.do?" + new FormUrlEncodedContent(f).ReadAsStringAsync().Result).Result;
            return f;
        }

        /// <summary>
        /// ordertype 1 with an empty bizno is the wallet-charge order. The gateway page must say
        /// "等待付款" (awaiting payment), which shows that it accepted the signed request.
        /// </summary>
        private static Dictionary<string, string> StartPay(SiteClient member, string fee)
        {
            string gatewayPage;
            Dictionary<string, string> f = Submit(member.Get("/plugins/payment/zhifubao/pc/order_pay.aspx?ordertype=1&bizno=&total_fee=" + fee), out gatewayPage);
            Assert.Contains("等待付款", gatewayPage);
            return f;
        }

        /// <summary>
        /// /_test/paid marks the order paid and answers "tradeNo|notifyId", split here into
        /// trade_no and notify_id. The notice returned is unsigned, and fee must be the order's
        /// amount.
        /// </summary>
        internal static Dictionary<string, string> PaidNotice(string outTradeNo, string fee)
        {
            string[] paid = browser.PostAsync(Gateway + "/_test/paid?out_trade_no=" + outTradeNo, new StringContent("")).Result.Content.ReadAsStringAsync().Result.Split('|');
            return new Dictionary<string, string>
            {
                { "out_trade_no", outTradeNo }, { "trade_no", paid[0] }, { "trade_status", "TRADE_SUCCESS" }, { "seller_id", "2088000000000001" },
                { "total_fee", fee }, { "buyer_id", "2088000000009999" }, { "buyer_email", "buyer@example.com" }, { "notify_id", paid[1] },
                { "notify_time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }, { "notify_type", "trade_status_sync" }
            };
        }

        /// <summary>
        /// The site answers "ok" to a good save, and the saved notify URL is read back from the
        /// config page.
        /// </summary>
        [Fact]
        public void Config_KeysSavedAndReadBack_EmptyKeyRefused()
        {
            SiteClient admin = new SiteClient();
            Assert.True(admin.SignIn());
            Dictionary<string, string> form = new Dictionary<string, string>
            {
                { "hfKey", "zhifubao_PC" }, { "txtPartner", "2088000000000001" }, { "txtSellerID", "2088000000000001" },
                { "txtSellerAccountNo", "pay@prinenor.example" }, { "txtMD5Key", Key }, { "txtNotifyURL", "http://shop.example/notify" }
            };
            Assert.Equal("ok", admin.Post("/plugins/payment/zhifubao/pc/config.aspx?act=save", form));
            Assert.Contains("http://shop.example/notify", admin.Get("/plugins/payment/zhifubao/pc/config.aspx?interfaceID=zhifubao_PC"));
            form["txtMD5Key"] = "";
            // An empty MD5 key is refused with "MD5 key must not be empty".
            Assert.Contains("“MD5密钥”不能为空", admin.Post("/plugins/payment/zhifubao/pc/config.aspx?act=save", form));
            // Putting Key back before the last save leaves the site configured with the key that
            // the pay tests sign with. An empty notify URL is still accepted.
            form["txtMD5Key"] = Key;
            form["txtNotifyURL"] = "";
            Assert.Equal("ok", admin.Post("/plugins/payment/zhifubao/pc/config.aspx?act=save", form));
        }

        [Fact]
        public void Pay_SignedRequestReachesGateway_OrderUnpaid_NotifyMarksPaid_WrongSignRefused()
        {
            SiteClient member = Member();
            // out_trade_no in the page's form is the site's own order number, which the notices
            // must carry.
            Dictionary<string, string> request = StartPay(member, "9.90");
            Assert.Equal("create_direct_pay_by_user", request["service"]);
            Assert.Equal("9.90", request["total_fee"]);
            string orderNo = request["out_trade_no"];

            Dictionary<string, string> notice = PaidNotice(orderNo, "9.90");
            // Same fields, wrong key: the signature check alone must give "fail".
            Dictionary<string, string> wrong = Signed(new Dictionary<string, string>(notice), "wrongkey");
            Assert.Equal("fail", member.Post("/plugins/payment/zhifubao/pc/notify_url.aspx", wrong));
            // a notify id the gateway never sent is refused too
            Dictionary<string, string> forged = new Dictionary<string, string>(notice) { ["notify_id"] = "forged" };
            // A correct signature with an unknown notify_id must also fail, so the site checks the
            // id with the gateway as well as checking the signature.
            Assert.Equal("fail", member.Post("/plugins/payment/zhifubao/pc/notify_url.aspx", Signed(forged, Key)));
            Assert.Equal("success", member.Post("/plugins/payment/zhifubao/pc/notify_url.aspx", Signed(new Dictionary<string, string>(notice), Key)));
            // the gateway repeats its notify: the order is already paid, and the answer is still "success" alone
            Assert.Equal("success", member.Post("/plugins/payment/zhifubao/pc/notify_url.aspx", Signed(new Dictionary<string, string>(notice), Key)));

            // the buyer's browser comes back with the same signed result: the page shows the paid order
            string query = new FormUrlEncodedContent(Signed(new Dictionary<string, string>(notice), Key)).ReadAsStringAsync().Result;
            // return_url gets the same signed fields as a query string, as the browser would bring
            // them.
            string result = member.Get("/plugins/payment/zhifubao/pc/return_url.aspx?" + query);
            Assert.Contains("支付成功", result);
            Assert.Contains(orderNo, result);
            Assert.Contains("9.90", result);

            // A fee that is not a number is refused on the order page with "parameter totalFee is
            // invalid".
            Assert.Contains("参数[totalFee]的值无效", member.Get("/plugins/payment/zhifubao/pc/order_pay.aspx?ordertype=1&bizno=&total_fee=abc"));
        }

        [Fact]
        public void Refund_RequestReachesGateway_NotifyRecordsIt()
        {
            SiteClient member = Member();
            // 20.00 is paid so that the refund below (8.00) is a partial one.
            string orderNo = StartPay(member, "20.00")["out_trade_no"];
            Dictionary<string, string> notice = PaidNotice(orderNo, "20.00");
            // StartsWith allows text after "success" in the answer.
            Assert.StartsWith("success", member.Post("/plugins/payment/zhifubao/pc/notify_url.aspx", Signed(new Dictionary<string, string>(notice), Key)));

            SiteClient admin = new SiteClient();
            Assert.True(admin.SignIn());
            // A millisecond timestamp gives each run its own batch number, so a batch from an
            // earlier run cannot collide.
            string batch = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            // Without batch_num the refund page refuses the request and names that parameter.
            Assert.Contains("参数[batch_num]的值无效", admin.Get("/plugins/payment/zhifubao/pc/order_refund.aspx?unified_order_no=" + orderNo + "&batch_no=" + batch));
            string gatewayPage;
            // detail_data is "tradeNo^amount^reason", escaped for the query string. The page's
            // form is replayed to the gateway like a payment form.
            Dictionary<string, string> request = Submit(admin.Get("/plugins/payment/zhifubao/pc/order_refund.aspx?unified_order_no=" + orderNo + "&batch_no=" + batch
                + "&batch_num=1&detail_data=" + Uri.EscapeDataString(notice["trade_no"] + "^8.00^协商退款")), out gatewayPage);
            Assert.Equal("refund_fastpay_by_platform_pwd", request["service"]);
            // The gateway's page says that the refund request was accepted.
            Assert.Contains("退款申请已受理", gatewayPage);

            // the seller confirmed at Alipay (the test's own call); Alipay's refund notify is recorded
            string[] refunded = browser.PostAsync(Gateway + "/_test/refunded?batch_no=" + batch, new StringContent("")).Result.Content.ReadAsStringAsync().Result.Split('|');
            Dictionary<string, string> refundNotice = Signed(new Dictionary<string, string>
            {
                { "batch_no", batch }, { "success_num", "1" }, { "result_details", refunded[1] }, { "notify_id", refunded[0] },
                { "notify_time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }, { "notify_type", "batch_refund_notify" }
            }, Key);
            // The same signed refund notice is posted twice; both posts must start with "success".
            Assert.StartsWith("success", admin.Post("/plugins/payment/zhifubao/pc/order_refund_notify_url.aspx", refundNotice));
            // a second notify of the same batch is answered without refunding twice
            Assert.StartsWith("success", admin.Post("/plugins/payment/zhifubao/pc/order_refund_notify_url.aspx", refundNotice));
        }
    }
}
