using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PRINENOR.Tests;
using Xunit;

// the plugins' tests save their settings and start payments on one site and one gateway: one class at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PRINENOR.Modules.Plugins.Payment.Tests
{
    /// <summary>
    /// Alipay face-to-face pay (034) on the running site with the gateway stand-in (open API, RSA2 keys of
    /// db/035_payment_zhifubao.sql and stubs/PayGateway/merchants.txt): the shop scans the buyer's pay code.
    /// </summary>
    [Collection("payment")]
    public class AlipayF2FTests
    {
        private static readonly string Gateway = (Environment.GetEnvironmentVariable("PRINENOR_PAY_URL") ?? "http://127.0.0.1:7000").TrimEnd('/');
        private static readonly HttpClient gateway = new HttpClient();

        private static Dictionary<string, string> PayForm(string code)
        {
            return new Dictionary<string, string> { { "WIDtotal_fee", "7.00" }, { "WIDdynamic_id", code }, { "hfMemberID", "0070000001" }, { "hfBizType", "2" } };
        }

        [Fact]
        public void Pay_BuyerNotPaying_TradeCancelled_EmptyCodeRefused()
        {
            SiteClient admin = new SiteClient();
            Assert.True(admin.SignIn());
            Assert.Contains("value=\"7.00\"", admin.Get("/plugins/payment/zhifubao/f2ftm/order_pay.aspx?total_fee=7&memberID=0070000001&biztype=2"));
            Assert.Contains("付款码不能为空", admin.Post("/plugins/payment/zhifubao/f2ftm/order_pay.aspx?act=save", PayForm("")));

            string code = "28" + DateTime.Now.ToString("HHmmssfff") + "0000001";
            Assert.Contains("\"action\":\"close\"", admin.Post("/plugins/payment/zhifubao/f2ftm/order_pay.aspx?act=save", PayForm(code)));
            string log = gateway.GetStringAsync(Gateway + "/_test/log?q=" + code).Result;
            Assert.Contains("method=alipay.trade.pay", log);
            Assert.Contains("sign_type=RSA2", log);
        }

        [Fact]
        public void Pay_BuyerPaysWhileQueried_OrderRecorded_RefundReachesGateway()
        {
            SiteClient admin = new SiteClient();
            Assert.True(admin.SignIn());
            string code = "28" + DateTime.Now.ToString("HHmmssfff") + "0000002";
            Task<string> pay = Task.Run(() => admin.Post("/plugins/payment/zhifubao/f2ftm/order_pay.aspx?act=save", PayForm(code)));
            // the buyer confirms on the phone while the shop's page queries the trade (the test's own call)
            string orderNo = null;
            for (int i = 0; i < 100 && orderNo == null; i++)
            {
                Thread.Sleep(100);
                Match m = Regex.Match(Uri.UnescapeDataString(gateway.GetStringAsync(Gateway + "/_test/log?q=" + code).Result), "\"out_trade_no\":\"([0-9a-f-]+)\"");
                if (m.Success) orderNo = m.Groups[1].Value;
            }
            Assert.NotNull(orderNo);
            // the gateway logs the request before it holds the trade: mark it paid once it does
            for (int i = 0; i < 20 && gateway.PostAsync(Gateway + "/_test/paid?out_trade_no=" + orderNo, new StringContent("")).Result.Content.ReadAsStringAsync().Result == "ORDERNOTEXIST"; i++)
                Thread.Sleep(100);
            Assert.Equal("ok|" + orderNo, pay.Result);

            SiteClient refund = new SiteClient();
            Assert.True(refund.SignIn());
            Dictionary<string, string> form = new Dictionary<string, string> { { "__EVENTTARGET", "" }, { "WIDrefund_amount", "9.00" }, { "hfPayonlineOrderNo", orderNo } };
            Assert.Contains("退款金额不能大于支付金额（7.00）", refund.Post("/plugins/payment/zhifubao/f2ftm/order_refund.aspx?act=save", form));
            form["WIDrefund_amount"] = "3.00";
            string answer = refund.Post("/plugins/payment/zhifubao/f2ftm/order_refund.aspx?act=save", form);
            Assert.StartsWith("ok|", answer);
            Assert.Contains(answer.Substring(3), Uri.UnescapeDataString(gateway.GetStringAsync(Gateway + "/_test/log?q=alipay.trade.refund").Result));
        }
    }
}
