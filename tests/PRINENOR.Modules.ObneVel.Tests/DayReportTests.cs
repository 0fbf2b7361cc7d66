using System;
using System.Text.RegularExpressions;
using Xunit;

namespace PRINENOR.Modules.ObneVel.Tests
{
    public partial class ObneVelJobsTests
    {
        /// <summary>
        /// 营业日报 and 查询-日报: after a charge with a bonus and a consume, the day's figures (consume/master_dayreport_getstatdata.aspx)
        /// hold 充值赠送合计 (czzshj) and 消费优惠合计 (xfyhhj), a begin date of x answers error, and both views name the figures they load.
        /// </summary>
        [Fact]
        public void DayReport_AfterAChargeAndAConsume_GivesTheBonusAndDiscountTotals_TheViewsNameTheFigures()
        {
            string card, mobile;
            string id = NewMember(out card, out mobile);
            Assert.StartsWith("ok|", Charge(id, card, mobile, "100", "10"));
            Assert.StartsWith("ok|", Consume(id, card, mobile, 30m, 1, "2"));
            string data = M + "consume/master_dayreport_getstatdata.aspx?shopcode=001&begindate=";
            Match m = Regex.Match(site.Get(data + DateTime.Today.ToString("yyyy-MM-dd")), "\"czzshj\":\"([\\d.]+)\",\"xfyhhj\":\"[\\d.]+\"");
            Assert.True(m.Success && decimal.Parse(m.Groups[1].Value) >= 10m);
            Assert.Equal("error", site.Get(data + "x").Trim());
            foreach (string view in new[] { "consume/master_dayreport.aspx", "query/master_dayreport.aspx" })
            {
                Assert.Contains("<td>会员账户余额</td><td><span data-key=\"hyzhye\"></span>", site.Get(M + view));
            }
        }
    }
}
