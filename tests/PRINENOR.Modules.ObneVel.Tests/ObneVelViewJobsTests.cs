/*
 * Tests the end-of-day settlement by driving pages through Act, site.Get and Callback, then
 * checking the database rows through Sql. The three facts share the PointCardConsume helper and
 * the u suffix, which keeps card and member names apart between runs. Each test follows the same
 * order: make bills, settle, then look up the newest settlement for operator "0000". Every
 * successful bill comes back as "ok|" followed by its number, and Substring(3) strips that prefix
 * so the number can be matched against BizNo.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace PRINENOR.Modules.ObneVel.Tests
{
    /// <summary>
    /// 017：日结所记的消费数字与它结清的单据相符（钱包消费、计次卡划次、赠品划次三种消费单）。
    /// </summary>
    public partial class ObneVelJobsTests
    {
        // 计次卡：建卡、售卡、为会员划次，得划次单的回答
        private string PointCardConsume(string id, Dictionary<string, string> member)
        {
            // Defines a card with 5 uses at a discounted price of 20, so 5 × 20 = 100 matches
            // hfAmount, hfTotalAmount and hfCardPrice.
            Assert.Equal("ok", Act("pointcard/pointcard_edit.aspx?act=add", new Dictionary<string, string> {
                { "rbnCardType", "1" }, { "txtCardName", "日结卡" + u }, { "ddlEnableRule", "1" }, { "txtSrvCount", "5" }, { "hfCardPrice", "100" },
                { "txtRemark", "" }, { "rbnStatus", "1" }, { "hfItemType", "1" }, { "hfItemName", "洗车" }, { "hfItemCode", "X01" }, { "hfUnit", "次" },
                { "hfPrice", "30" }, { "txtDiscountedPrice", "20" }, { "txtQuantity", "5" }, { "hfAmount", "100" }, { "hfTotalAmount", "100" } }));
            // Finds the card's id by the option text that carries the u suffix. If nothing
            // matches, Groups[1].Value is an empty string, and the sale below then gets an empty
            // card id.
            string cardID = Regex.Match(site.Get(M + "pointcard/pointcard_sale.aspx"), "value=\"(\\d+)\">日结卡" + u + "<").Groups[1].Value;
            // Copies member into a new dictionary, so the caller's dictionary is not changed and
            // can be reused for later forms.
            Assert.Equal("ok", Act("pointcard/pointcard_sale.aspx?act=add", new Dictionary<string, string>(member) { { "ddlPointCards", cardID }, { "terms", "" }, { "ddlPayTypes", "3" } }));
            // Regex.Match takes the first pointCard value in the member's list, so this is the
            // card that gets charged.
            string memberCard = Regex.Match(site.Get(M + "consume/get_member_pointcardlist.aspx?memberid=" + id), "name=\"pointCard\" value=\"(\\d+)\"").Groups[1].Value;
            // Uses 2 of the card's 5 uses and returns the reply as it is, so the caller can check
            // it for "ok|".
            return Act("consume/pointcard_charge.aspx?act=add", new Dictionary<string, string>(member) {
                { "pointCard", memberCard }, { "txtConsumeQuantity", "2" }, { "txtWaiter", "" }, { "txtWaiter_hiddenValue", "" } });
        }

        [Fact]
        public void DayAccount_FiguresEqualTheBillsItSettles()
        {
            string card, mobile;
            string id = NewMember(out card, out mobile);
            // The shared member form fields; each form below builds on a copy of them.
            var member = new Dictionary<string, string> { { "hfMemberName", "会员" + u }, { "hfMemberID", id }, { "hfCardNo", card }, { "hfMobileNo", mobile }, { "txtRemark", "" } };
            Charge(id, card, mobile, "100", "0");
            string walletBill = Consume(id, card, mobile, 30m, 1, "2");
            Assert.StartsWith("ok|", walletBill);

            string cardBill = PointCardConsume(id, member);
            Assert.StartsWith("ok|", cardBill);

            // 赠品划次
            var item = new Dictionary<string, string>(member) { { "hfItemType", "1" }, { "hfItemName", "洗车" }, { "hfItemCode", "X01" }, { "hfUnit", "次" } };
            // Gives 3 wash items at 30 each (3 × 30 = 90), then the next call uses 1 of them at
            // 30.
            Assert.StartsWith("ok|", Act("goods/chargeitem_donate.aspx?act=add", new Dictionary<string, string>(item) {
                { "ddlDonateType", "1" }, { "txtBizNo", "" }, { "hfItemCategory", "01" }, { "hfPrice", "30" }, { "txtQuantity", "3" }, { "hfAmount", "90" } }));
            string donatedBill = Act("consume/normalpoint_charge.aspx?act=add", new Dictionary<string, string>(item) {
                { "hfTotalAmount", "30" }, { "txtPrice", "30" }, { "txtQuantity", "1" }, { "hfAmount", "30" }, { "txtWaiterName", "" }, { "hfWaiterCode", "" } });
            Assert.StartsWith("ok|", donatedBill);

            System.Threading.Thread.Sleep(1000);
            Assert.Equal("ok", Act("consume/_dayaccount.aspx?act=add", new Dictionary<string, string>()));

            // The newest settlement row for this operator; the checks below assume it is the one
            // just made.
            int settlement = Convert.ToInt32(Sql("SELECT MAX(RID) FROM va_Charge_DayAccount_Master WHERE Operator_Code=@o", "@o", "0000"));
            string s = settlement.ToString();
            // 三张消费单都记入了这次日结
            foreach (string bill in new[] { walletBill, cardBill, donatedBill })
            {
                // Each of the three bills must carry this settlement's RID as its
                // Settle_Account_ID.
                Assert.Equal(settlement, Convert.ToInt32(Sql("SELECT Settle_Account_ID FROM va_Charge_Master WHERE BizNo=@b", "@b", bill.Substring(3))));
            }
            // 日结的消费笔数、金额等于它结清的消费单
            Assert.Equal(Convert.ToInt32(Sql("SELECT COUNT(*) FROM va_Charge_Master WHERE Bill_Type='1' AND Settle_Account_ID=CAST(@s AS int)", "@s", s)),
                Convert.ToInt32(Sql("SELECT Xfsk_Count FROM va_Charge_DayAccount_Master WHERE RID=CAST(@s AS int)", "@s", s)));
            // The join adds up every payment row of each settled consumption bill, so a bill paid
            // in several parts counts in full toward Xfsk_Amount.
            Assert.Equal(Convert.ToDecimal(Sql("SELECT SUM(P.PayAmount) FROM va_Charge_Payments P INNER JOIN va_Charge_Master M ON P.MasterID=M.Charge_ID WHERE M.Bill_Type='1' AND M.Settle_Account_ID=CAST(@s AS int)", "@s", s)),
                Convert.ToDecimal(Sql("SELECT Xfsk_Amount FROM va_Charge_DayAccount_Master WHERE RID=CAST(@s AS int)", "@s", s)));
        }

        [Fact]
        public void DayAccountInfo_ShowsTheTopUpsInTheChargeRowAndTheSavedCashTotal()
        {
            string card, mobile;
            string id = NewMember(out card, out mobile);
            Assert.StartsWith("ok|", Charge(id, card, mobile, "200", "0"));
            Assert.StartsWith("ok|", Consume(id, card, mobile, 30m, 1, "3"));
            System.Threading.Thread.Sleep(1000);
            Assert.Equal("ok", Act("consume/_dayaccount.aspx?act=add", new Dictionary<string, string>()));

            // 查看：充值一行的现金是所记的充值收款（现金），合计的现金是所记的应交现金
            string s = Sql("SELECT MAX(RID) FROM va_Charge_DayAccount_Master WHERE Operator_Code=@o", "@o", "0000").ToString();
            // The detail page for the settlement; it is checked against the stored figures rather
            // than fixed numbers.
            string page = site.Get(M + "consume/dayaccountinfo.aspx?rid=" + s);
            // ToString("F2") gives two decimals, to match the span text. The value is the
            // charge-row item (Biz_Type '1') for pay type '3'.
            Assert.Contains("<span id=\"span_cz_cash\">" + Convert.ToDecimal(Sql("SELECT Yj_Amount FROM va_Charge_DayAccount_Items WHERE MasterID=CAST(@s AS int) AND Biz_Type='1' AND PayType_Code='3'", "@s", s)).ToString("F2") + "</span>", page);
            Assert.Contains("<span id=\"span_skhj_cash\">" + Convert.ToDecimal(Sql("SELECT Yj_Cash FROM va_Charge_DayAccount_Master WHERE RID=CAST(@s AS int)", "@s", s)).ToString("F2") + "</span>", page);
        }

        [Fact]
        public void PointCardConsume_OfAMemberIsListedAsTheMembers()
        {
            string card, mobile;
            string id = NewMember(out card, out mobile);
            string bill = PointCardConsume(id, new Dictionary<string, string> { { "hfMemberName", "会员" + u }, { "hfMemberID", id }, { "hfCardNo", card }, { "hfMobileNo", mobile }, { "txtRemark", "" } });
            Assert.StartsWith("ok|", bill);
            // 消费明细（查询）：顾客类型为会员，不是散客
            Assert.Contains("<td>会员</td><td>" + card + "</td>", Callback("query/charge_item_list.aspx?issearch=1&searchfield=6&searchtype=2&keywords=" + bill.Substring(3), "PageTo||1"));
        }
    }
}
