using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using PRINENOR.Utils;
using Xunit;
using DBConfig = PRINENOR.BizComponents.Member.Core.Config.DBConfig;

namespace PRINENOR.Tests
{
    /// <summary>
    /// 023's second half as its views lead a person through it, over HTTP to the running site: a counting bill's view
    /// at each step, where the notices land, the leader query navs, the birthday preview.
    /// </summary>
    public class MembershopSecondHalfViewTests
    {
        private const string M = "/modules/membershop";
        private readonly SiteClient site = new SiteClient();
        private readonly string u = (DateTime.Now.Ticks % 100000000).ToString("D8");

        public MembershopSecondHalfViewTests()
        {
            WebContext.Use();
            Assert.True(site.SignIn());
        }

        private static object Scalar(string sql)
        {
            return SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, sql);
        }

        private string Callback(string page, string arg)
        {
            string html = site.Get(page);
            string reply = site.PostBack(page, html, new Dictionary<string, string> { { "__CALLBACKID", "__Page" }, { "__CALLBACKPARAM", arg } });
            return reply.Substring(reply.IndexOf('|') + 1);
        }

        private string Save(string page, string act, Dictionary<string, string> form)
        {
            return site.Post(M + page + "?act=" + act, form).Trim();
        }

        /// <summary>Where a bill's view sends the browser (its own page when it shows the bill).</summary>
        private string ViewOf(string folder, string prefix, string bill)
        {
            string html = site.Get(M + "/" + folder + "/" + prefix + "stocktakingbill_view.aspx?rid=" + bill);
            return site.Status == HttpStatusCode.OK ? html : site.Location;
        }

        [Theory]
        [InlineData("goods", "chargeitem_", "va_ChargeItem_Stocktaking_Master")]
        [InlineData("gift", "gift_", "va_Gift_Stocktaking_Master")]
        public void CountingBillView_NotBegunGoesOnToStep2_CountingToStep3_AFinishedOneShowsItself(string folder, string prefix, string table)
        {
            string bill = Save("/" + folder + "/" + prefix + "stocktaking_step1.aspx", "add", new Dictionary<string, string>()).Substring(3);
            Assert.Contains(prefix + "stocktaking_step2.aspx?rid=" + bill, ViewOf(folder, prefix, bill));
            Scalar("UPDATE " + table + " SET Status='2' WHERE RID=" + bill);
            Assert.Contains(prefix + "stocktaking_step3.aspx?rid=" + bill, ViewOf(folder, prefix, bill));
            Scalar("UPDATE " + table + " SET Status='3' WHERE RID=" + bill);
            string billNo = Scalar("SELECT Bill_No FROM " + table + " WHERE RID=" + bill).ToString();
            Assert.Contains(billNo, ViewOf(folder, prefix, bill));
            Assert.Contains(prefix + "stocktakingbill_view.aspx?rid=" + bill, site.Get(M + "/" + folder + "/" + prefix + "stocktaking_step3.aspx?rid=" + bill) + site.Location);
        }

        [Fact]
        public void ActivityNotices_AreMembersNotices_NotInTheStaffsNewNoticesFeed()
        {
            string title = "会员日" + u;
            Assert.Equal("ok", Save("/activity/announcement_edit.aspx", "add", new Dictionary<string, string> { { "txtTitle", title }, { "txtContent", "周六会员日" }, { "rblStatus", "2" } }));
            Assert.Equal("2", Scalar("SELECT Announcement_Type FROM va_Announcements WHERE Title='" + title + "'").ToString());
            string rid = Scalar("SELECT RID FROM va_Announcements WHERE Title='" + title + "'").ToString();
            Assert.DoesNotContain("\"rid\":\"" + rid + "\"", site.Get(M + "/corporateaffairs/get_new_announcements_json.aspx"));
        }

        [Fact]
        public void LeaderQueryNavs_LinkTheirReports()
        {
            Assert.Contains("href=\"chargeitem_salerank_list.aspx\"", site.Get(M + "/leaderquery/chargeitem_sale_analysis_nav.aspx"));
            Assert.Contains("href=\"chargeitem_stockinsum_list.aspx\"", site.Get(M + "/leaderquery/chargeitem_stockin_analysis_nav.aspx"));
            Assert.Contains("href=\"chargeitem_stockoutsum_list.aspx\"", site.Get(M + "/leaderquery/chargeitem_stockout_analysis_nav.aspx"));
        }

        [Fact]
        public void BirthdayPreview_ListsTheMembersBornOnTheDayAsked()
        {
            string mobile = "136" + u;
            MembershopJobTests.AddMember(mobile);   // born today
            string preview = M + "/sms/member_birthdaygreet_list_preview.aspx?birthdate=";
            Assert.Contains(mobile, Callback(preview + DateTime.Today.ToString("yyyy-MM-dd"), "PageTo|$|1"));
            Assert.DoesNotContain(mobile, Callback(preview + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"), "PageTo|$|1"));
        }
    }
}
