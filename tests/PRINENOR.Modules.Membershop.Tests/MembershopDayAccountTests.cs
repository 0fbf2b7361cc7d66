/*
 * Drives the day settlement end to end against the running site. Each test signs in, creates a
 * fresh member with a unique mobile number, and posts sales and card business through the same
 * AJAX endpoints the operator's pages use. It then posts the settlement and finds the settlement's
 * key from the Settle_Account_ID stamped on the test's own bills. It compares the stored totals,
 * the saved items and the rendered info page with sums it reads straight from the database. The
 * settlement sweeps every unsettled record of the signed-in operator, so the checks are lower
 * bounds or equalities with database sums, never fixed totals.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using PRINENOR.Utils;
using Xunit;
using DBConfig = PRINENOR.BizComponents.Member.Core.Config.DBConfig;

// The day settlement takes every unsettled record of the signed-in operator: no other test may add one meanwhile.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PRINENOR.Tests
{
    /// <summary>023's day settlement (consume/_dayaccount.aspx) over HTTP: its figures are those of the bills it flags.</summary>
    public class MembershopDayAccountTests
    {
        /// <summary>
        /// The module's path prefix, put before every page path the tests post to or load.
        /// </summary>
        private const string M = "/modules/membershop";
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own client, its own
        /// cookies and its own sign-in.
        /// </summary>
        private readonly SiteClient site = new SiteClient();

        public MembershopDayAccountTests()
        {
            // This runs before the sign-in on every test, and a refused sign-in fails the test
            // here, before anything is posted.
            WebContext.Use();
            Assert.True(site.SignIn());
        }

        /// <summary>
        /// Returns the single value a query yields, read straight from the member database. The
        /// tests use it to find keys and totals that the pages don't return.
        /// </summary>
        private static object Scalar(string sql)
        {
            return SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, sql);
        }

        /// <summary>
        /// Posts a form to a module page with its act in the query string and trims the reply, so
        /// exact checks such as "ok" or "ok|" prefixes hold. For example,
        /// Save("/consume/_dayaccount.aspx", "add", …) posts to
        /// /modules/membershop/consume/_dayaccount.aspx?act=add.
        /// </summary>
        private string Save(string page, string act, Dictionary<string, string> form)
        {
            return site.Post(M + page + "?act=" + act, form).Trim();
        }

        [Fact]
        public void DayAccount_QuickConsumesAndRenewalsAreCounted_TheFiguresEqualTheBillsItSettles()
        {
            // Every sale below pays with pay type code "3". The type is added under the name 现金
            // only when it is missing, so a rerun doesn't add it a second time.
            if (Convert.ToInt32(Scalar("SELECT COUNT(*) FROM va_Payments WHERE PayType_Code='3'")) == 0)
            {
                Assert.Equal("ok", Save("/basic/payment_edit.aspx", "add", new Dictionary<string, string> { { "txtPayTypeCode", "3" }, { "txtPayTypeName", "现金" }, { "ddlPaymentInterfaces", "" } }));
            }
            // "139" followed by the clock's ticks modulo 10^8, zero-padded to eight digits, gives
            // an 11-digit number. For example, a remainder of 42 gives 13900000042, which keeps
            // this test's member and bills apart from earlier runs.
            string mobile = "139" + (DateTime.Now.Ticks % 100000000).ToString("D8");
            string id = MembershopJobTests.AddMember(mobile);
            // There are two cash quick consumes, 25 and 12.5. With the 80 renewal below they make
            // the 117.5 lower bound checked after the settlement. The card sale's 199 is not part
            // of that bound.
            foreach (string total in new[] { "25", "12.5" })
            {
                Assert.StartsWith("ok|", Save("/consume/charge_by_simple.aspx", "add", new Dictionary<string, string>
                {
                    { "hfMemberName", "李四" }, { "hfMemberID", id }, { "hfCardNo", "C" + mobile }, { "hfMobileNo", mobile },
                    { "txtMerchant_hiddenValue", "" }, { "txtMerchant", "" }, { "txtRemark", "" }, { "hfStrategyCode", "" }, { "hfPayonlineOrderNo", "" },
                    { "ddlPayTypes", "3" }, { "txtTotalAmount", total }, { "txtChargeAmount", total }
                }));
            }
            // a service card of the member renewed in cash: a bill of business type 5, which the settlement flags too
            string card = M + "/memberservice/servicecard_add.aspx";
            // Unlike the AJAX saves, the card page is posted through PostBack with its HTML
            // fetched just before, and the reply only has to start with "ok".
            Assert.StartsWith("ok", site.PostBack(card + "?act=add", site.Get(card), new Dictionary<string, string>
            {
                { "hfMemberID", id }, { "hfMemberName", "李四" }, { "hfCardNo", "C" + mobile }, { "hfMobileNo", mobile }, { "hfConsumeID", "" },
                { "hfItemCategory", "0001" }, { "hfItemType", "1" }, { "rblRenewIntention", "3" }, { "txtBizNo", "" }, { "txtItemCharges", "199" },
                { "txtItemName", "年卡护理" }, { "txtItemName_hiddenValue", "S01" }, { "txtBeginDate", "2026-12-01" }, { "txtEndDate", "2027-11-30" }
            }).Trim());
            string renew = M + "/memberservice/usercenter_servicecard_renew.aspx";
            // This is the member's newest service card, the one just added. The renewal page is
            // opened with it as rid and posted with it as hfKey.
            string rid0 = Convert.ToString(Scalar("SELECT MAX(RID) FROM va_Member_ProductService WHERE MemberID='" + id + "'"));
            // The card is renewed for one 月 at 80, paid with pay type "3", so the renewal's
            // payment joins the settlement's payments.
            Assert.Equal("ok", site.PostBack(renew + "?act=add", site.Get(renew + "?rid=" + rid0), new Dictionary<string, string>
            {
                { "hfKey", rid0 }, { "txtRenewNumber", "1" }, { "ddlRenewUnit", "月" }, { "txtRenewAmount", "80" }, { "ddlPayTypes", "3" }, { "txtRemark", "" }
            }).Trim());
            // the seeded service 精致洗车 given (项目赠送) and used at 积分消费: a bill of business type 3, which the settlement flags too
            var item = new Dictionary<string, string> { { "hfMemberName", "李四" }, { "hfMemberID", id }, { "hfCardNo", "C" + mobile }, { "hfMobileNo", mobile },
                { "txtRemark", "" }, { "hfItemType", "1" }, { "hfItemCategory", "251" }, { "hfItemCode", "9251" }, { "hfItemName", "精致洗车" }, { "hfUnit", "次" },
                { "txtQuantity", "1" }, { "ddlDonateType", "1" }, { "txtBizNo", "" }, { "hfItemSpecCode", "" }, { "hfItemSpecValue", "" }, { "hfItemDeviceIDs", "" },
                { "hfPrice", "30" }, { "hfAmount", "30" }, { "txtExpireDate", DateTime.Today.AddMonths(6).ToString("yyyy-MM-dd") } };
            // One 精致洗车 is given at price 30, so the member holds a use for the points consume
            // below.
            Assert.StartsWith("ok|", Save("/goods/chargeitem_donate.aspx", "add", item));
            // The same form is reused for the points consume. Price, amount and total are set to
            // zero, and the waiter fields that form also reads are added empty.
            item["txtPrice"] = "0"; item["hfAmount"] = "0"; item["txtWaiterName"] = ""; item["hfWaiterCode"] = ""; item["hfTotalAmount"] = "0";
            Assert.StartsWith("ok|", Save("/consume/charge_by_point.aspx", "add", item));
            System.Threading.Thread.Sleep(1100);   // the settlement takes the bills up to its own time, to the second
            // The settlement is posted with an empty form, because it needs no input beyond the
            // signed-in operator.
            Assert.Equal("ok", Save("/consume/_dayaccount.aspx", "add", new Dictionary<string, string>()));

            // This takes the highest settlement id among this member's bills. The next assertion
            // shows that no bill of the member carries another id, so the one settlement took all
            // of them.
            int rid = Convert.ToInt32(Scalar("SELECT MAX(Settle_Account_ID) FROM va_Charge_Master WHERE MobileNo='" + mobile + "'"));
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM va_Charge_Master WHERE MobileNo='" + mobile + "' AND Settle_Account_ID<>" + rid)));
            // Sums the payments of every bill in the settlement, including other records of the
            // operator swept in with this test's bills. COALESCE turns a sum over no payment rows
            // into 0.
            decimal paid = Convert.ToDecimal(Scalar("SELECT COALESCE(SUM(P.PayAmount),0) FROM va_Charge_Payments P INNER JOIN va_Charge_Master C ON P.MasterID=C.Charge_ID WHERE C.Settle_Account_ID=" + rid));
            // These are two query tails: one for the bills the settlement flagged, and one for the
            // settlement's own saved row, whose RID is the same id.
            string bills = " FROM va_Charge_Master WHERE Settle_Account_ID=" + rid, saved = " FROM va_Charge_DayAccount_Master WHERE RID=" + rid;
            // The bound is 25 + 12.5 + 80 = 117.5. More is allowed because the same settlement may
            // hold other unsettled records of the operator.
            Assert.True(paid >= 117.5m);
            // The saved Xfsk_Amount less Xftk_Amount must equal the payments taken from the
            // flagged bills, whatever their business types.
            Assert.Equal(paid, Convert.ToDecimal(Scalar("SELECT Xfsk_Amount - Xftk_Amount" + saved)));
            // Every flagged bill, of any business type, must be counted once in Xfsk_Count plus
            // Xftk_Count.
            Assert.Equal(Convert.ToInt32(Scalar("SELECT COUNT(*)" + bills)), Convert.ToInt32(Scalar("SELECT Xfsk_Count + Xftk_Count" + saved)));
            // The settlement always holds this test's own bills, so these SUMs run over at least
            // one row. The saved discount and point figures must match them exactly.
            Assert.Equal(Convert.ToDecimal(Scalar("SELECT SUM(Discounts)" + bills)), Convert.ToDecimal(Scalar("SELECT Discount_Amount" + saved)));
            Assert.Equal(Convert.ToInt32(Scalar("SELECT SUM(Cost_Points)" + bills)), Convert.ToInt32(Scalar("SELECT Cost_Points" + saved)));
        }

        /// <summary>
        /// Creates four kinds of business for one member, settles them, and checks that the info
        /// page's cells match the saved items grouped by business type and pay type.
        /// </summary>
        [Fact]
        public void DayAccountInfo_ShowsTheSavedItems_CardSalesAndOnAccountInTheirOwnRows()
        {
            string mobile = "139" + (DateTime.Now.Ticks % 100000000).ToString("D8");
            string id = MembershopJobTests.AddMember(mobile);
            // a count card sold in cash, a wallet charged in cash, quick consumes in cash and from the wallet (储值)
            var member = new Dictionary<string, string> { { "hfMemberName", "李四" }, { "hfMemberID", id }, { "hfCardNo", "C" + mobile }, { "hfMobileNo", mobile },
                { "ddlPayTypes", "3" }, { "ddlPointCards", "9271" }, { "hfPayonlineOrderNo", "" }, { "terms", "" }, { "txtRemark", "" }, { "txtPayAmount", "50" },
                { "txtDonateAmount", "0" }, { "txtMerchant_hiddenValue", "" }, { "txtMerchant", "" }, { "hfStrategyCode", "" } };
            // The count card 9271 is sold with pay type "3" and a 50 pay amount.
            Assert.Equal("ok", Save("/pointcard/charge_by_free.aspx", "add", member));
            // The same form charges the wallet 50 with no bonus, because txtDonateAmount is "0".
            Assert.StartsWith("ok", Save("/charge/member_charge.aspx", "add", member));
            // The first quick consume pays with code "3" and the second with code "2". Each is 25,
            // set by the chained assignment below.
            foreach (string pay in new[] { "3", "2" })
            {
                member["ddlPayTypes"] = pay; member["txtTotalAmount"] = member["txtChargeAmount"] = "25";
                Assert.StartsWith("ok|", Save("/consume/charge_by_simple.aspx", "add", member));
            }
            // The settlement's cutoff is taken to the second, so the wait puts the last sale
            // before it.
            System.Threading.Thread.Sleep(1100);
            Assert.Equal("ok", Save("/consume/_dayaccount.aspx", "add", new Dictionary<string, string>()));

            // The settlement is found through the quick consumes' bills in va_Charge_Master.
            int rid = Convert.ToInt32(Scalar("SELECT MAX(Settle_Account_ID) FROM va_Charge_Master WHERE MobileNo='" + mobile + "'"));
            string view = site.Get(M + "/consume/dayaccountinfo.aspx?rid=" + rid);
            // Reads the text of the element with id span_<name> up to the next '<' and parses it.
            // If the element is missing, the group is empty and decimal.Parse throws, which fails
            // the test.
            Func<string, decimal> cell = name => decimal.Parse(Regex.Match(view, "id=\"span_" + name + "\">([^<]*)<").Groups[1].Value);
            // Sums the saved Yj_Amount of one business type and pay type code in this settlement.
            // COALESCE gives 0 when there is no such item.
            Func<string, string, decimal> item = (biz, pay) => Convert.ToDecimal(Scalar("SELECT COALESCE(SUM(Yj_Amount),0) FROM va_Charge_DayAccount_Items WHERE MasterID=" + rid
                + " AND Biz_Type='" + biz + "' AND PayType_Code='" + pay + "'"));
            Assert.True(item("3", "3") >= 250m);
            // The jck_cash cell must show exactly the saved Biz_Type '3' items paid with code "3".
            Assert.Equal(item("3", "3"), cell("jck_cash"));
            Assert.Equal(item("2", "3"), cell("xf_cash"));
            // The cash total adds business types 1 to 3 and subtracts type 4. For example, items
            // of 50, 25 and 250 under types 1 to 3 and 10 under type 4 must show 315.
            Assert.Equal(item("1", "3") + item("2", "3") + item("3", "3") - item("4", "3"), cell("skhj_cash"));
            // No sale here uses code "98". Both sides may be 0, and the check still requires the
            // cell to show whatever was saved.
            Assert.Equal(item("2", "98"), cell("xf_qiafeijizhang"));
            // The wallet-paid quick consume of 25 is the least the code-2 items can hold.
            Assert.True(item("2", "2") >= 25m);
            Assert.Equal(item("2", "2"), cell("xf_wallet"));
        }

        /// <summary>
        /// Sells the month card twice with different pay types, then checks that the info page's
        /// 支付宝 and 微信 columns and totals match the saved figures.
        /// </summary>
        [Fact]
        public void DayAccountInfo_MonthCardsPaidByZhifubaoAndWeixinOffline_ShownInTheirColumnsAndTotalsAsSaved()
        {
            string mobile = "139" + (DateTime.Now.Ticks % 100000000).ToString("D8");
            string id = MembershopJobTests.AddMember(mobile);
            // the month card (9272) sold for one term paid 7 支付宝(线下) and for another paid 8 微信(线下)
            var month = new Dictionary<string, string> { { "hfMemberName", "李四" }, { "hfMemberID", id }, { "hfCardNo", "C" + mobile }, { "hfMobileNo", mobile },
                { "ddlPointCards", "9272" }, { "txtRemark", "" } };
            // Each pair is a pay type code and the terms value posted with it.
            foreach (var sale in new[] { new[] { "7", "203101" }, new[] { "8", "203102" } })
            {
                month["ddlPayTypes"] = sale[0]; month["terms"] = sale[1];
                Assert.Equal("ok", Save("/pointcard/charge_by_month.aspx", "add", month));
            }
            // The wait puts the second sale before the settlement's cutoff second.
            System.Threading.Thread.Sleep(1100);
            Assert.Equal("ok", Save("/consume/_dayaccount.aspx", "add", new Dictionary<string, string>()));

            // The month card sales are read from va_Member_PointCardCharges, which is where their
            // settlement id is looked up.
            int rid = Convert.ToInt32(Scalar("SELECT MAX(Settle_Account_ID) FROM va_Member_PointCardCharges WHERE MobileNo='" + mobile + "'"));
            string view = site.Get(M + "/consume/dayaccountinfo.aspx?rid=" + rid);
            Func<string, decimal> cell = name => decimal.Parse(Regex.Match(view, "id=\"span_" + name + "\">([^<]*)<").Groups[1].Value);
            // Reads one named column of the saved settlement row.
            Func<string, decimal> saved = column => Convert.ToDecimal(Scalar("SELECT " + column + " FROM va_Charge_DayAccount_Master WHERE RID=" + rid));
            // Sums the saved Biz_Type '3' items for one pay type code. An absent code gives 0.
            Func<string, decimal> item = pay => Convert.ToDecimal(Scalar("SELECT COALESCE(SUM(Yj_Amount),0) FROM va_Charge_DayAccount_Items WHERE MasterID=" + rid
                + " AND Biz_Type='3' AND PayType_Code='" + pay + "'"));
            Assert.True(item("7") >= 200m && item("8") >= 200m);
            // The 支付宝 cell must equal the code 7 items plus the code 32 items. This test only
            // sells under 7, so the 32 part is whatever else the settlement holds.
            Assert.Equal(item("7") + item("32"), cell("jck_zhifubao"));
            Assert.Equal(item("8") + item("42"), cell("jck_weixin"));
            // The totals are compared with the saved row's Yj_Zhifubao and Yj_Weixin, not with the
            // items, so the page must show the stored totals as they are.
            Assert.Equal(saved("Yj_Zhifubao"), cell("skhj_zhifubao"));
            Assert.Equal(saved("Yj_Weixin"), cell("skhj_weixin"));
        }
    }
}
