/*
 * Drives the running site over HTTP as an operator who signs in before each fact. The first fact
 * saves a one-level member commission of five percent and checks the page shows it. It then
 * registers an introducer and a member introduced by them, books a consume for that member, and
 * reads the introducer's commission log and its export. The commission setting is switched off
 * again in a finally block whatever the outcome. The second fact only reads the pay-type dropdown
 * of the point-card sale page.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace PRINENOR.Tests
{
    /// <summary>
    /// 023's 会员分佣设置 and what a consume then pays the introducer (会员推荐提成); the pay types 计次卡充值 offers.
    /// </summary>
    public class MembershopCommissionTests
    {
        /// <summary>
        /// The path prefix shared by every module page these facts open.
        /// </summary>
        private const string M = "/modules/membershop";
        private readonly SiteClient site = new SiteClient();
        /// <summary>
        /// The last eight tick digits, padded. They end the names and mobile numbers, so this run's
        /// members and log rows are its own.
        /// </summary>
        private readonly string u = (DateTime.Now.Ticks % 100000000).ToString("D8");

        public MembershopCommissionTests()
        {
            WebContext.Use();
            Assert.True(site.SignIn());
        }

        /// <summary>
        /// Posts form to the page's ?act= handler and trims the reply, which is "ok", "ok|..." or
        /// an error message.
        /// </summary>
        private string Save(string page, string act, Dictionary<string, string> form)
        {
            return site.Post(M + page + "?act=" + act, form).Trim();
        }

        [Fact]
        public void CommissionConfig_FivePercentSavedAndShown_AConsumeByAnIntroducedMemberPaysTheIntroducerFivePercent()
        {
            string page = "/basic/member_commission_config.aspx";
            // Posts the setting with one commission level only. Levels two and three are sent as
            // 0, so only the direct introducer is paid.
            Func<string, string, string> save = (enabled, level1) => Save(page, "save", new Dictionary<string, string> { { "ddlMemberCommissionEnabled", enabled },
                { "ddlMemberCommissionMaxLevel", "1" }, { "txtLevel1Percentage", level1 }, { "txtLevel2Percentage", "0" }, { "txtLevel3Percentage", "0" } });
            try
            {
                Assert.Equal("ok", save("1", "5"));
                // The saved percentage may be shown with trailing decimal zeros, so 5, 5.0 and
                // 5.00 all match.
                Assert.Matches("value=\"5(\\.0+)?\" name=\"txtLevel1Percentage\"", site.Get(M + page));
                // The introducer uses mobile "135"+u and the member uses "136"+u. Passing the
                // introducer's ID links the member to them.
                string introducer = MembershopPickListTests.Register(site, "推荐135" + u, "135" + u), mobile = "136" + u,
                    member = MembershopPickListTests.Register(site, "推荐" + mobile, mobile, introducer);
                // A cash consume of 200 by the introduced member. The reply must start with "ok|".
                Assert.StartsWith("ok|", Save("/consume/charge_by_simple.aspx", "add", new Dictionary<string, string> {
                    { "hfMemberName", "推荐" + mobile }, { "hfMemberID", member }, { "hfCardNo", "K" + mobile }, { "hfMobileNo", mobile }, { "txtMerchant_hiddenValue", "" },
                    { "txtMerchant", "" }, { "txtRemark", "" }, { "hfStrategyCode", "" }, { "hfPayonlineOrderNo", "" }, { "ddlPayTypes", "3" },
                    { "txtTotalAmount", "200" }, { "txtChargeAmount", "200" } }));
                string list = M + "/leaderquery/member_commission_log_list.aspx?memberid=" + introducer;
                string reply = site.PostBack(list, site.Get(list), new Dictionary<string, string> { { "__CALLBACKID", "__Page" }, { "__CALLBACKPARAM", "PageTo|$|1" } });
                // Five percent of 200 is 10.00. It appears in the introducer's log next to the
                // introducer's own ID.
                Assert.Contains("<td>10.00</td><td>" + introducer + "</td>", reply);
                // the export names the consumer
                Assert.Contains("推荐" + mobile, site.PostBack(list, site.Get(list), new Dictionary<string, string> { { "__EVENTTARGET", "lbnExportToExcel" }, { "__EVENTARGUMENT", "" } }));
            }
            finally
            {
                // Runs even when an assertion above fails, so commission is off with level one at
                // 0 for later facts.
                save("0", "0");
            }
        }

        [Fact]
        public void PointCardSale_OffersNoWallet_OnlyThePayTypesTheSaleTakes()
        {
            // The lazy match keeps just the ddlPayTypes select element, so options from other
            // selects on the page are not counted.
            string payTypes = Regex.Match(site.Get(M + "/pointcard/charge_by_free.aspx"), "<select name=\"ddlPayTypes\"[\\s\\S]*?</select>").Value;
            // Cash, code "3", is offered, but code "2" is not among the options.
            Assert.Contains("value=\"3\"", payTypes);
            Assert.DoesNotContain("value=\"2\"", payTypes);
        }
    }
}
