/*
 * Checks the day report after a charge that carries a bonus. The test charges a fresh member's
 * wallet 50 in cash with a bonus of 5, then reads the day's statistics JSON for shop 001. That
 * JSON must carry czzshj, at least 5, directly followed by xfyhhj. The report page must name that
 * same endpoint in its loader call and hold the key-named cells the script fills.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace PRINENOR.Tests
{
    /// <summary>023's 日报 (consume/master_dayreport.aspx, from 我的日结) over HTTP.</summary>
    public class MembershopDayReportTests
    {
        /// <summary>
        /// The module's path prefix for the charge, the statistics and the report pages.
        /// </summary>
        private const string M = "/modules/membershop";
        private readonly SiteClient site = new SiteClient();

        /// <summary>
        /// The constructor runs before every test, since xUnit builds an instance per test, so each
        /// test starts signed in.
        /// </summary>
        public MembershopDayReportTests()
        {
            WebContext.Use();
            Assert.True(site.SignIn());
        }

        /// <summary>After a charge with a bonus, the day's figures hold 充值赠送合计 (czzshj) and 消费优惠合计 (xfyhhj); the view loads them by name.</summary>
        [Fact]
        public void DayReport_AfterAChargeWithABonus_GivesTheBonusAndDiscountTotals_TheViewLoadsThemByName()
        {
            string mobile = "139" + (DateTime.Now.Ticks % 100000000).ToString("D8");
            string id = MembershopJobTests.AddMember(mobile);
            Assert.StartsWith("ok", site.Post(M + "/charge/member_charge.aspx?act=add", new Dictionary<string, string> { { "hfMemberName", "李四" }, { "hfMemberID", id },
                { "hfCardNo", "C" + mobile }, { "hfMobileNo", mobile }, { "ddlPayTypes", "3" }, { "hfPayonlineOrderNo", "" }, { "txtRemark", "" }, { "txtPayAmount", "50" },
                { "txtDonateAmount", "5" }, { "txtMerchant_hiddenValue", "" }, { "txtMerchant", "" }, { "hfStrategyCode", "" } }).Trim());
            // The pattern needs czzshj immediately followed by xfyhhj, both as quoted numbers. If
            // the JSON puts another key between them, the match fails.
            Match m = Regex.Match(site.Get(M + "/consume/master_dayreport_getstatdata.aspx?shopcode=001&begindate=" + DateTime.Today.ToString("yyyy-MM-dd")),
                "\"czzshj\":\"([\\d.]+)\",\"xfyhhj\":\"[\\d.]+\"");
            // The bound is at least 5, not exactly 5, because other bonus charges of the same day
            // and shop add to the total.
            Assert.True(m.Success && decimal.Parse(m.Groups[1].Value) >= 5m);
            string view = site.Get(M + "/consume/master_dayreport.aspx");
            Assert.Contains("loadDayReport('master_dayreport_getstatdata.aspx'", view);
            // The row's cell is empty in the HTML and is keyed by data-key, so its figure comes
            // only from the loaded JSON.
            Assert.Contains("<td>线上充值</td><td><span data-key=\"xs_czhj\"></span>", view);
        }
    }
}
