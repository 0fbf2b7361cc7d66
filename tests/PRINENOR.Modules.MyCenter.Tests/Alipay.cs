using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace PRINENOR.Modules.MyCenter.Tests
{
    /// <summary>
    /// The member's browser at Alipay (the payment gateway stand-in at PRINENOR_PAY_URL): the order pay page's form is sent
    /// on to the gateway, which leaves the trade unpaid; the test's own call marks it paid and gives the signed notice
    /// that Alipay sends back (the MD5 account of db/035_payment_zhifubao.sql).
    /// </summary>
    public static class Alipay
    {
        private static readonly string Gateway = (Environment.GetEnvironmentVariable("PRINENOR_PAY_URL") ?? "http://127.0.0.1:7000").TrimEnd('/');
        private static readonly HttpClient browser = new HttpClient();

        /// <summary>Sends the page's auto-submitting form to the gateway; returns the form's fields. The gateway's page waits for payment.</summary>
        public static Dictionary<string, string> Submit(string page)
        {
            Dictionary<string, string> f = Regex.Matches(page, "name='([^']+)' value='([^']*)'").Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            string gatewayPage = browser.GetStringAsync(Gateway + "/gateway.do?" + new FormUrlEncodedContent(f).ReadAsStringAsync().Result).Result;
            if (!gatewayPage.Contains("等待付款")) throw new Exception("gateway: " + gatewayPage);
            return f;
        }

        /// <summary>The buyer pays (the test's own call) and Alipay's signed notice of the trade comes back.</summary>
        public static Dictionary<string, string> Paid(Dictionary<string, string> request)
        {
            string[] paid = browser.PostAsync(Gateway + "/_test/paid?out_trade_no=" + request["out_trade_no"], new StringContent("")).Result.Content.ReadAsStringAsync().Result.Split('|');
            Dictionary<string, string> d = new Dictionary<string, string>
            {
                { "out_trade_no", request["out_trade_no"] }, { "trade_no", paid[0] }, { "trade_status", "TRADE_SUCCESS" }, { "seller_id", request["seller_id"] },
                { "total_fee", request["total_fee"] }, { "buyer_id", "2088000000009999" }, { "notify_id", paid[1] },
                { "notify_time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }, { "notify_type", "trade_status_sync" }
            };
            d["sign"] = Md5(string.Join("&", d.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + "=" + p.Value)) + "prinenormd5key000000000000000001");
            d["sign_type"] = "MD5";
            return d;
        }

        private static string Md5(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(s))) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }
}
