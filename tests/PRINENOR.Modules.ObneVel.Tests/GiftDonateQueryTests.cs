/*
 * Searching the gift donation query for shop 001 must redirect to an address carrying
 * shopCode=001, and the page opened there must still show the shop's name in its field.
 */
using System.Collections.Generic;
using Xunit;

namespace PRINENOR.Modules.ObneVel.Tests
{
    /// <summary>
    /// 017 查询-礼品赠送：查询带上所选门店（shopCode），列表只列该门店的赠送。
    /// </summary>
    public partial class ObneVelJobsTests
    {
        [Fact]
        public void GiftDonateQuery_ListsOnlyThePickedShop()
        {
            string page = M + "query/gift_donate_list.aspx";
            site.PostBack(page, site.Get(page), new Dictionary<string, string> {
                { "txtShop", "总店" }, { "txtShop_hiddenValue", "001" }, { "txtBeginDate", "2000-01-01" }, { "btnSearch", "查询" } });
            Assert.Contains("shopCode=001&", site.Location);
            Assert.Contains("value=\"总店\" name=\"txtShop\"", site.Get(site.Location));
        }
    }
}
