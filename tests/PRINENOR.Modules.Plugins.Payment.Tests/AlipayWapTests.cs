/*
 * Runs the site's Alipay WAP plugin with the helpers and MD5 key of AlipayPcTests. One test checks
 * that the WAP config page refuses an empty partner ID and then saves and reads back its settings.
 * The other starts a mobile charge, replays the page's form to the gateway, gets the order marked
 * paid, and checks that the notify page answers "fail" to a wrong key and "success" to the right
 * one. The return page must then show the paid order.
 */
using System;
using System.Collections.Generic;
using PRINENOR.Tests;
using Xunit;

namespace PRINENOR.Modules.Plugins.Payment.Tests
{
    /// <summary>
    /// Alipay WAP (036) on the running site: the mobile member centre's charge goes to the WAP order_pay page, as 028's
    /// wallet charge sends it (ordertype, bizno, total_fee, show_url); the same MD5 account as the instant pay.
    /// </summary>
    [Collection("payment")]
    public class AlipayWapTests
    {
        /// <summary>
        /// This must match the key saved for the WAP interface, or the right-key notice below
        /// fails.
        /// </summary>
        private const string Key = "prinenormd5key000000000000000001";

        [Fact]
        public void Config_SavedAndReadBack_EmptyPartnerRefused()
        {
            SiteClient admin = new SiteClient();
            Assert.True(admin.SignIn());
            Dictionary<string, string> form = new Dictionary<string, string>
            {
                { "hfKey", "zhifubao_WAP" }, { "txtPartner", "" }, { "txtSellerID", "2088000000000001" },
                { "txtSellerAccountNo", "pay@prinenor.example" }, { "txtMD5Key", Key }, { "txtNotifyURL", "http://m.shop.example/notify" }
            };
            // The partner ID is checked: an empty one is refused with "partner ID must not be
            // empty", and nothing is saved.
            Assert.Contains("“合作身份者ID”不能为空", admin.Post("/plugins/payment/zhifubao/wap/config.aspx?act=save", form));
            form["txtPartner"] = "2088000000000001";
            Assert.Equal("ok", admin.Post("/plugins/payment/zhifubao/wap/config.aspx?act=save", form));
            Assert.Contains("http://m.shop.example/notify", admin.Get("/plugins/payment/zhifubao/wap/config.aspx?interfaceID=zhifubao_WAP"));
        }

        [Fact]
        public void Pay_RequestReachesGateway_Unpaid_NotifyMarksPaid_WrongSignRefused()
        {
            SiteClient member = AlipayPcTests.Member();
            member.Get("/mycenter/default.aspx"); // signed in at the member centre (its cookie), which keeps the member in the session
            string gatewayPage;
            // show_url is the escaped path "/mycenter/mobile/", passed through as the mobile
            // member centre sends it.
            Dictionary<string, string> request = AlipayPcTests.Submit(
                member.Get("/plugins/payment/zhifubao/wap/order_pay.aspx?ordertype=1&bizno=&total_fee=5.50&show_url=%2fmycenter%2fmobile%2f"), out gatewayPage);
            // The WAP page must sign the WAP service name, not the PC plugin's
            // create_direct_pay_by_user.
            Assert.Equal("alipay.wap.create.direct.pay.by.user", request["service"]);
            Assert.Contains("等待付款", gatewayPage);
            string orderNo = request["out_trade_no"];

            Dictionary<string, string> notice = AlipayPcTests.PaidNotice(orderNo, "5.50");
            // Each post gets its own copy of notice, because Signed adds sign and sign_type in
            // place.
            Assert.Equal("fail", member.Post("/plugins/payment/zhifubao/wap/notify_url.aspx", AlipayPcTests.Signed(new Dictionary<string, string>(notice), "wrongkey")));
            Assert.Equal("success", member.Post("/plugins/payment/zhifubao/wap/notify_url.aspx", AlipayPcTests.Signed(new Dictionary<string, string>(notice), Key)));

            // The browser's return carries the same signed fields as a query string.
            string query = new System.Net.Http.FormUrlEncodedContent(AlipayPcTests.Signed(new Dictionary<string, string>(notice), Key)).ReadAsStringAsync().Result;
            string result = member.Get("/plugins/payment/zhifubao/wap/return_url.aspx?" + query);
            Assert.Contains("支付成功", result);
            Assert.Contains(orderNo, result);
        }
    }
}
