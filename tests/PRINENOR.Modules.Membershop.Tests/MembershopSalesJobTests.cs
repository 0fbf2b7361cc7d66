/*
 * Drives the membership shop module end to end over HTTP and then reads the database directly to
 * confirm what the pages stored. Each test makes its names and phone numbers unique with the
 * per-instance suffix u, so repeated runs don't collide with earlier rows. Save posts a form with
 * an act query, Callback replays the page's client-callback round trip, Hidden lifts hidden-field
 * values out of a fetched page to feed the next request, and Sent counts matching lines in the SMS
 * outbox file. Members come from MembershopJobTests.AddMember, whose return value is used as the
 * member id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using PRINENOR.Utils;
using Xunit;
using DBConfig = PRINENOR.BizComponents.Member.Core.Config.DBConfig;

namespace PRINENOR.Tests
{
    /// <summary>
    /// 023's SMS, sale activity and customer debt jobs over HTTP: messages to chosen members and free numbers through the
    /// plugin in use (Yunsms) to the gateway stand-in's outbox, a refused number in the failed-send log; a consume with
    /// the discount its activity gives; a consume on account settled and undone.
    /// </summary>
    public class MembershopSalesJobTests
    {
        /// <summary>
        /// Route prefix for every module page; Save adds it itself, while Get and Callback calls
        /// prepend it explicitly.
        /// </summary>
        private const string M = "/modules/membershop";
        /// <summary>
        /// Read once per test run; the environment variable wins over the fallback path, and it
        /// must point where the gateway writes, since Sent reports 0 when the file is absent.
        /// </summary>
        private static readonly string Outbox = Environment.GetEnvironmentVariable("PRINENOR_SMS_OUTBOX") ?? "/tmp/prinenor-pg/sms-outbox.txt";
        /// <summary>
        /// xUnit builds a new class instance for each fact, so every test gets its own client and
        /// its own sign-in from the constructor.
        /// </summary>
        private readonly SiteClient site = new SiteClient();
        /// <summary>
        /// The tick count's last eight digits, zero-padded, so a three-digit prefix such as "139"
        /// always yields an 11-digit mobile, e.g. ticks ending 00012345 give "13900012345".
        /// </summary>
        private readonly string u = (DateTime.Now.Ticks % 100000000).ToString("D8");

        /// <summary>
        /// Runs before each fact; a failed sign-in stops the test here instead of surfacing as an
        /// odd page reply later.
        /// </summary>
        public MembershopSalesJobTests()
        {
            WebContext.Use();
            Assert.True(site.SignIn());
        }

        /// <summary>
        /// Executes raw SQL text against the module's connection string and returns the first
        /// column of the first row; when no row matches, ExecuteScalar yields null, so callers that
        /// call ToString on it throw and fail the test.
        /// </summary>
        private static object Scalar(string sql)
        {
            return SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, sql);
        }

        /// <summary>
        /// Matches only when the id attribute comes before value inside the same tag; with no match
        /// Groups[1].Value is an empty string. The decode turns entities back, e.g.
        /// value="a&amp;amp;b" gives "a&amp;b".
        /// </summary>
        private static string Hidden(string html, string id)
        {
            return System.Net.WebUtility.HtmlDecode(Regex.Match(html, "id=\"" + id + "\"[^>]*value=\"([^\"]*)\"").Groups[1].Value);
        }

        /// <summary>
        /// Fetches the page first so the postback carries its current form state, then sends the
        /// callback id and argument. Arguments take the form "Command|ids$|page". Everything up to
        /// and including the first '|' of the reply is dropped; with no '|' IndexOf gives -1, so
        /// the whole reply is returned.
        /// </summary>
        private string Callback(string page, string arg)
        {
            string reply = site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "__CALLBACKID", "__Page" }, { "__CALLBACKPARAM", arg } });
            return reply.Substring(reply.IndexOf('|') + 1);
        }

        /// <summary>
        /// Pages answer "ok", "ok|" followed by a new code, or a message text; trimming lets
        /// callers compare with Assert.Equal.
        /// </summary>
        private string Save(string page, string act, Dictionary<string, string> form)
        {
            return site.Post(M + page + "?act=" + act, form).Trim();
        }

        /// <summary>
        /// The tab before the mobile keeps a longer number from matching a shorter one, so
        /// "13912345678" never counts lines for "139123456780". Counts accumulate over the file,
        /// which is why the SMS test expects 1 and then 2.
        /// </summary>
        private static int Sent(string mobile, string text)
        {
            // the outbox: a line a message, "time<TAB>gateway<TAB>mobile<TAB>text"
            return System.IO.File.Exists(Outbox) ? System.IO.File.ReadAllLines(Outbox).Count(l => l.EndsWith("\tyunsms\t" + mobile + "\t" + text)) : 0;
        }

        [Fact]
        public void Sms_ChosenMembersAndFreeNumbersReachTheGateway_ARefusedNumberIsInTheFailedLog_MistakesRefused()
        {
            // Both numbers share the suffix u, so the refused one differs from the good one only
            // by its extra digit.
            string good = "139" + u, bad = "139" + u + "0";   // the second member's number was typed one digit too long
            string a = MembershopJobTests.AddMember(good), b = MembershopJobTests.AddMember(bad);
            // Fetched once; its hidden interface fields feed every send form and the send URL
            // below.
            string page = site.Get(M + "/sms/sms_send.aspx");
            Assert.Contains("活动通知", page);
            string text = "您好，店庆八折" + u;
            // Builds the send form for a given send reason; every form targets the good number and
            // carries the same text after the member-name placeholder.
            Func<string, Dictionary<string, string>> form = reason => new Dictionary<string, string> {
                { "hfSMSInterfaceID", Hidden(page, "hfSMSInterfaceID") }, { "hfSMSInterfaceName", Hidden(page, "hfSMSInterfaceName") },
                { "hfSMSInterfaceSendType", Hidden(page, "hfSMSInterfaceSendType") }, { "ddlSendReason", reason }, { "rbnSendOption", "1" },
                { "txtPlanningSendDate", "" }, { "txtTemplateID", "" }, { "txtContent", "{MemberName}" + text }, { "txtMobileNo", good } };
            // The take-member page's hidden ordering and filter values have to be posted back with
            // the chosen member id; the page answers "ok" on success.
            Func<string, string> choose = id =>
            {
                string take = site.Get(M + "/sms/sms_send_takemember.aspx");
                return site.Post(M + "/sms/sms_send_takemember.aspx?act=add", new Dictionary<string, string> { { "hfMemberIDStorage", id },
                    { "rbnTakeOption", "1" }, { "hfOrderBy", Hidden(take, "hfOrderBy") }, { "hfSQLCondition", Hidden(take, "hfSQLCondition") } });
            };
            // Calls the send page named in the interface's hidden field; the outbox is only
            // checked after this call.
            Action send = () => site.Get(Hidden(page, "hfSMSInterfaceSendPageURL") + "?content=" + Uri.EscapeDataString(text));

            Assert.Equal("ok", choose(a));
            // A blank send reason is refused with a message naming the send purpose field, and
            // nothing is queued.
            Assert.Contains("发送目的", Save("/sms/sms_send.aspx", "add", form("")));
            // With reason "1" the same form is accepted for the member chosen above.
            Assert.Equal("ok", Save("/sms/sms_send.aspx", "add", form("1")));
            send();
            // Exactly one outbox line for the good number, and the edit list then shows the text.
            Assert.Equal(1, Sent(good, text));
            Assert.Contains(text, Callback(M + "/sms/sms_send_editlist.aspx", "PageTo|$|1"));

            // The free-number page is tried with a 7-digit number first, which it refuses as an
            // invalid mobile.
            Dictionary<string, string> free = form("9");
            free["txtMobileNo"] = "1390000";
            Assert.Contains("不是有效的手机号", Save("/sms/sms_send_free.aspx", "add", free));
            // The valid free number is the good mobile again with the same text, so after sending
            // the outbox count for it rises from 1 to 2.
            Assert.Equal("ok", Save("/sms/sms_send_free.aspx", "add", form("9")));
            send();
            Assert.Equal(2, Sent(good, text));

            // The member whose number is one digit too long is chosen and sent to.
            Assert.Equal("ok", choose(b));
            Assert.Equal("ok", Save("/sms/sms_send.aspx", "add", form("1")));
            send();
            // No outbox line for the long number; instead the failed-send log lists it together
            // with the status code the assertion expects.
            Assert.Equal(0, Sent(bad, text));
            string failed = Callback(M + "/sms/sms_sendfailedlog_list.aspx", "PageTo|$|1");
            Assert.Contains(bad, failed);
            Assert.Contains("状态码：112", failed);
        }

        [Fact]
        public void SaleActivity_AConsumeTakesTheDiscountOfItsActivity_BelowTheThresholdNone_UnknownCustomerTypeIsAnError()
        {
            string name = "满百减十" + u;
            // Registers an activity for shop 001 running from today for seven days; the reply is
            // "ok|" followed by the new activity code.
            string added = Save("/sale/saleactivity_edit.aspx", "add", new Dictionary<string, string> {
                { "hfShopCode", "001" }, { "txtActivityName", name }, { "txtActivityDesc", "" }, { "ddlBizType", "2" }, { "ddlLimitCustomerType", "3" },
                { "ckbMemberLevel", "" }, { "txtBeginDate", DateTime.Today.ToString("yyyy-MM-dd") }, { "txtEndDate", DateTime.Today.AddDays(7).ToString("yyyy-MM-dd") } });
            Assert.StartsWith("ok|", added);
            // Dropping the three characters of "ok|" leaves the activity code used by every later
            // request.
            string code = added.Substring(3);
            // The comma lists pair by position into tiers: a charge of 100 earns 10 off, and 200
            // earns 30 off.
            Assert.Equal("ok", Save("/sale/SaleActivity_Config_SetDiscountAmountRule.aspx", "update", new Dictionary<string, string> {
                { "hfKey", code }, { "rbnEnableRule", "1" }, { "txtChargeAmount", "100,200" }, { "txtDiscountAmount", "10,30" } }));
            // Reopening the rule page must render the second tier again; the pattern accepts the
            // amounts with or without ".00".
            Assert.Matches("name=\"txtChargeAmount\" value=\"200(\\.00)?\" /></td><td><input type=\"text\" name=\"txtDiscountAmount\" value=\"30(\\.00)?\"", site.Get(M + "/sale/SaleActivity_Config_SetDiscountAmountRule.aspx?activitycode=" + code));
            Assert.Contains("更新成功 0 条，失败 1 条", Callback(M + "/sale/SaleActivity_EditList.aspx", "Enable|" + code + "$|1"));   // the global list doesn't hold this shop's activity
            // With range=1 the same enable command finds the activity and updates one row.
            Assert.Contains("更新成功 1 条", Callback(M + "/sale/SaleActivity_EditList.aspx?range=1", "Enable|" + code + "$|1"));

            string mobile = "133" + u, id = MembershopJobTests.AddMember(mobile);
            string apply = M + "/consume/apply_consume_saleactivity.aspx?memberID=" + id + "&customerType=";
            // 250 reaches the 200 tier, so the answer is exactly the activity's code, name and a
            // discount of 30.00.
            Assert.Equal("{\"activityCode\":\"" + code + "\",\"activityName\":\"" + name + "\",\"discountAmount\":\"30.00\"}", site.Get(apply + "2&consumeAmount=250").Trim());
            // 150 reaches only the 100 tier, giving 10.00.
            Assert.Contains("\"discountAmount\":\"10.00\"", site.Get(apply + "1&consumeAmount=150"));
            // 50 is below the lowest tier, so the reply is empty.
            Assert.Equal("", site.Get(apply + "2&consumeAmount=50").Trim());
            // Customer type 3 gets the plain reply "error".
            Assert.Equal("error", site.Get(apply + "3&consumeAmount=50").Trim());

            // A 250 consume paid at 220 with the activity code as strategy; the stored bill must
            // show the 30 difference as its discount.
            string consumed = Save("/consume/charge_by_simple.aspx", "add", new Dictionary<string, string> {
                { "hfMemberName", "李四" }, { "hfMemberID", id }, { "hfCardNo", "C" + mobile }, { "hfMobileNo", mobile }, { "txtMerchant_hiddenValue", "" },
                { "txtMerchant", "" }, { "txtRemark", "" }, { "hfStrategyCode", code }, { "hfPayonlineOrderNo", "" }, { "ddlPayTypes", "3" },
                { "txtTotalAmount", "250" }, { "txtChargeAmount", "220" } });
            Assert.StartsWith("ok|", consumed);
            // The bill number from the "ok|" reply keys the three queries that follow.
            string bill = "FROM va_Charge_Master WHERE BizNo='" + consumed.Substring(3) + "'";
            Assert.Equal(30m, Convert.ToDecimal(Scalar("SELECT Discounts " + bill)));
            Assert.Equal(220m, Convert.ToDecimal(Scalar("SELECT PayAmount " + bill)));
            Assert.Contains("策略编码：" + code, Scalar("SELECT Remark " + bill).ToString());
            // The activity is switched off again through the shop-range list, which reports one
            // row updated.
            Assert.Contains("更新成功 1 条", Callback(M + "/sale/SaleActivity_EditList.aspx?range=1", "Disable|" + code + "$|1"));
        }

        [Fact]
        public void SaleActivity_SavedDonateAmountRulesShowAgain()
        {
            // Same activity form as the discount test but with biz type 1, which the donate-amount
            // rule page then configures.
            string added = Save("/sale/saleactivity_edit.aspx", "add", new Dictionary<string, string> {
                { "hfShopCode", "001" }, { "txtActivityName", "充值送钱" + u }, { "txtActivityDesc", "" }, { "ddlBizType", "1" }, { "ddlLimitCustomerType", "3" },
                { "ckbMemberLevel", "" }, { "txtBeginDate", DateTime.Today.ToString("yyyy-MM-dd") }, { "txtEndDate", DateTime.Today.AddDays(7).ToString("yyyy-MM-dd") } });
            Assert.StartsWith("ok|", added);
            string page = "/sale/SaleActivity_Config_SetDonateAmountRule.aspx";
            // Tiers pair by position: 100 donates 10 and 200 donates 30.
            Assert.Equal("ok", Save(page, "update", new Dictionary<string, string> {
                { "hfKey", added.Substring(3) }, { "rbnEnableRule", "1" }, { "txtChargeAmount", "100,200" }, { "txtDonateAmount", "10,30" } }));
            string view = site.Get(M + page + "?activitycode=" + added.Substring(3));
            // Both tiers must come back in order on the reopened page, amounts with or without
            // ".00".
            Assert.Matches("name=\"txtChargeAmount\" value=\"100(\\.00)?\" /></td><td><input type=\"text\" name=\"txtDonateAmount\" value=\"10(\\.00)?\"", view);
            Assert.Matches("name=\"txtChargeAmount\" value=\"200(\\.00)?\" /></td><td><input type=\"text\" name=\"txtDonateAmount\" value=\"30(\\.00)?\"", view);
        }

        [Fact]
        public void InternalNotices_AReleasedOneIsNewUntilRead_ItsReaderListed()
        {
            string title = "盘点通知" + u;
            // Status "2" is posted; the title carries u, so the RID lookup below finds this notice
            // alone.
            Assert.Equal("ok", Save("/corporateaffairs/announcement_edit.aspx", "add", new Dictionary<string, string> { { "txtTitle", title }, { "txtContent", "周日盘点" }, { "rblStatus", "2" } }));
            string rid = Scalar("SELECT RID FROM va_Announcements WHERE Title='" + title + "'").ToString();
            // Before anyone opens it, the new-notices JSON includes the notice's rid.
            Assert.Contains("\"rid\":\"" + rid + "\"", site.Get(M + "/corporateaffairs/get_new_announcements_json.aspx"));
            Assert.Contains(title, Callback(M + "/corporateaffairs/announcement_list.aspx", "PageTo|$|1"));
            // Opening the view page is what marks it read, so this call must come before the next
            // check.
            Assert.Contains("周日盘点", site.Get(M + "/corporateaffairs/announcement_view.aspx?rid=" + rid));
            // After being viewed, the rid drops out of the new-notices JSON.
            Assert.DoesNotContain("\"rid\":\"" + rid + "\"", site.Get(M + "/corporateaffairs/get_new_announcements_json.aspx"));
            // The reader list names the signed-in operator who viewed it.
            Assert.Contains("系统管理员", Callback(M + "/corporateaffairs/announcement_reader_list.aspx?rid=" + rid, "PageTo|$|1"));
        }

        [Fact]
        public void PointCards_ACardSoldToAMemberIsListed_NoCardRefused()
        {
            string mobile = "132" + u, id = MembershopJobTests.AddMember(mobile);
            Func<string, Dictionary<string, string>> sell = card => new Dictionary<string, string> { { "hfMemberName", "李四" }, { "hfMemberID", id },
                { "hfCardNo", "C" + mobile }, { "hfMobileNo", mobile }, { "ddlPayTypes", "3" }, { "ddlPointCards", card }, { "hfPayonlineOrderNo", "" },
                { "terms", "" }, { "txtRemark", "" } };
            // A sale with no card chosen is refused with a message mentioning the charge amount.
            Assert.Contains("充值金额", Save("/pointcard/charge_by_free.aspx", "add", sell("")));
            Assert.Equal("ok", Save("/pointcard/charge_by_free.aspx", "add", sell("9271")));   // a count card db/025_membershop_mobile.sql seeds
            // the card chosen on the view shows the price the sale takes (page.js showPointCard's datasrc call)
            Assert.Contains("showPointCard(", site.Get(M + "/pointcard/charge_by_free.aspx"));
            // The card info JSON's price must equal the stored bill's Pay_Amount in two-decimal
            // form, e.g. 100 shows as "100.00".
            Assert.Contains("\"cardPrice\":\"" + Convert.ToDecimal(Scalar("SELECT Pay_Amount FROM va_Member_PointCardCharges WHERE MobileNo='" + mobile + "'")).ToString("F2") + "\"",
                site.Get(M + "/datasrc/get_pointcardinfo_json.aspx?cardid=9271"));
            // The sales list shows the member's card number.
            Assert.Contains("C" + mobile, Callback(M + "/pointcard/charge_by_free_editlist.aspx", "PageTo|$|1"));
            // the month card (9272) for two terms paid 5 信用卡: a bill a term, each naming the pay type
            Dictionary<string, string> month = sell("9272");
            // Each term in the comma list becomes its own bill, so two terms give a count of 2.
            month["ddlPayTypes"] = "5"; month["terms"] = "203001,203002";
            Assert.Equal("ok", Save("/pointcard/charge_by_month.aspx", "add", month));
            string bills = " FROM va_Member_PointCardCharges WHERE MobileNo='" + mobile + "' AND PointCard_ID='9272'";
            Assert.Equal(2, Convert.ToInt32(Scalar("SELECT COUNT(*)" + bills)));
            // MIN over both bills still returns the expected pay type name, so each bill carries
            // it.
            Assert.Equal("信用卡", Convert.ToString(Scalar("SELECT MIN(PayType_Name)" + bills)));
            // a month card of this month is offered at 计次消费 until its sale is undone, which voids the card
            month["terms"] = DateTime.Today.ToString("yyyyMM");
            Assert.Equal("ok", Save("/pointcard/charge_by_month.aspx", "add", month));
            string cards = M + "/consume/get_member_pointcardlist.aspx?memberid=" + id;
            Assert.Contains("<td>9272</td>", site.Get(cards));
            // MAX(RID) picks the bill just saved for the current month; undoing it removes card
            // 9272 from the member's list.
            Assert.StartsWith("ok|", Save("/pointcard/charge_cx.aspx", "transCX", new Dictionary<string, string> { { "transID", Convert.ToString(Scalar("SELECT MAX(RID)" + bills)) },
                { "cxReason", "卖错了" }, { "operatorCode", "0000" }, { "operatorName", "系统管理员" }, { "actType", "1" } }));
            Assert.DoesNotContain("<td>9272</td>", site.Get(cards));
        }

        [Fact]
        public void LeaderQueries_TheSaleReportsShowTheShopsConsumesOfTheDatesAsked()
        {
            string mobile = "131" + u, id = MembershopJobTests.AddMember(mobile);
            // An 88 consume for a fresh member gives today's reports at least one row.
            Assert.StartsWith("ok|", Save("/consume/charge_by_simple.aspx", "add", new Dictionary<string, string> {
                { "hfMemberName", "李四" }, { "hfMemberID", id }, { "hfCardNo", "C" + mobile }, { "hfMobileNo", mobile }, { "txtMerchant_hiddenValue", "" },
                { "txtMerchant", "" }, { "txtRemark", "" }, { "hfStrategyCode", "" }, { "hfPayonlineOrderNo", "" }, { "ddlPayTypes", "3" },
                { "txtTotalAmount", "88" }, { "txtChargeAmount", "88" } }));
            string today = DateTime.Today.ToString("yyyy-MM-dd"), report = M + "/leaderquery/sale_analysis_fukuanfangshi.aspx?issearch=1&begindate=";
            // The pay-type report for today has the cash row; a past date range has none.
            Assert.Contains("<td>现金</td>", site.Get(report + today + "&enddate=" + today));
            Assert.DoesNotContain("<td>现金</td>", site.Get(report + "2020-01-01&enddate=2020-01-02"));
            // The daily trend row for today is found by its MM.dd cell, and its first amount must
            // not be 0.00.
            string trend = site.Get(M + "/leaderquery/sale_jingyingqushi_byday.aspx"), day = "<td>" + DateTime.Today.ToString("MM.dd") + "</td><td>";
            Assert.Contains(day, trend);
            Assert.DoesNotContain(day + "0.00</td>", trend);
        }

        [Fact]
        public void Donations_APointAndAVoucherGivenWithABackslashInTheRemarkAreFoundAndUndone()
        {
            // the remark is kept HTML-encoded, which leaves a backslash as typed
            string mobile = "137" + u, id = MembershopJobTests.AddMember(mobile);
            // A fresh dictionary per call, so the point form and the voucher form don't share
            // keys. In C# source "1\\2" is a single backslash.
            Func<Dictionary<string, string>> who = () => new Dictionary<string, string> { { "hfMemberName", "李四" }, { "hfMemberID", id },
                { "hfCardNo", "C" + mobile }, { "hfMobileNo", mobile }, { "ddlDonateType", "1" }, { "txtBizNo", "" }, { "txtRemark", "补送1\\2" + u } };
            var points = who();
            points["txtDonatePoints"] = "5";
            // Donates 5 points; the reply is "ok|" followed by the bill number used by the undo
            // loop.
            string pointBill = Save("/sale/point_donate.aspx", "add", points);
            Assert.StartsWith("ok|", pointBill);
            // Releases one voucher so a voucher number exists to donate.
            Assert.Equal("ok", Save("/voucher/voucher_create_release.aspx", "add", new Dictionary<string, string> {
                { "txtVoucherName", "八元券" + u }, { "txtFaceValue", "8" }, { "txtLimitMinConsumeAmountPerBill", "0" }, { "txtReleaseQuantity", "1" }, { "rbnYxqOptions", "1" } }));
            var voucher = who();
            // The voucher number is the dictionary's Voucher_Code followed by "100001".
            voucher["hfVoucherNo"] = Scalar("SELECT Voucher_Code FROM va_Voucher_Dict WHERE Voucher_Name='八元券" + u + "'") + "100001";
            string voucherBill = Save("/sale/voucher_donate.aspx", "add", voucher);
            Assert.StartsWith("ok|", voucherBill);

            // each undo page finds its bill as JSON (the view reads it with JSON.parse) and undoes it as the signed-in operator
            foreach (string[] bill in new[] { new[] { "/sale/point_donate_cx.aspx", pointBill.Substring(3) }, new[] { "/sale/voucher_donate_cx.aspx", voucherBill.Substring(3) } })
            {
                // getInfo answers with the bill as JSON, so the remark's single backslash comes
                // back escaped as two, hence the four in the source string.
                Func<string> find = () => Save(bill[0], "getInfo", new Dictionary<string, string> { { "bizNo", bill[1] } });
                // The undo page is fetched for its hidden operator code and name, which transCX
                // must be sent.
                string info = find(), page = site.Get(M + bill[0]);
                Assert.Contains("\"Remark\":\"补送1\\\\2" + u + "\"", info);
                // The bill's RID is pulled out of the JSON by pattern and passed as transID.
                Assert.StartsWith("ok|", Save(bill[0], "transCX", new Dictionary<string, string> { { "transID", Regex.Match(info, "\"RID\":\"(\\d+)\"").Groups[1].Value },
                    { "cxReason", "操作失误" }, { "actType", "1" }, { "operatorCode", Hidden(page, "hfOperatorCode") }, { "operatorName", Hidden(page, "hfOperatorName") } }));
                // Once undone, looking the bill up again answers with an invalid-transaction
                // error.
                Assert.StartsWith("error|交易号无效", find());
            }
        }

        [Fact]
        public void CustomerDebts_AConsumeOnAccountIsListedSettledAndUndone_TwoAtOnceRefused()
        {
            string customer = "王老板" + u;
            // a service that db/025_membershop_mobile.sql seeds, paid with 98 欠费记账
            string consumed = Save("/consume/charge_by_item.aspx", "add", new Dictionary<string, string> {
                { "hfMemberName", "张三" }, { "hfMemberID", "0070000001" }, { "hfCardNo", "C0070001" }, { "hfMobileNo", "13800070001" },
                { "txtMerchant_hiddenValue", "" }, { "txtMerchant", "" }, { "txtRemark", "" }, { "hfStrategyCode", "" }, { "hfPayonlineOrderNo", "" },
                { "txtDebtCustomerName", customer }, { "txtDebtMobileNo", "139" + u }, { "hfPayAmount", "60" }, { "hfVoucherNo", "" },
                { "hfVoucherFaceValue", "" }, { "ddlPayTypes", "98" }, { "hfItemType", "1" }, { "hfItemCategory", "251" }, { "hfItemName", "精致洗车" },
                { "hfItemCode", "9251" }, { "hfItemSpecCode", "" }, { "hfItemSpecValue", "" }, { "hfItemDeviceIDs", "" }, { "hfUnit", "次" },
                { "hfPrice", "30" }, { "txtFinalPrice", "30" }, { "txtQuantity", "2" }, { "hfAmount", "60" }, { "txtWaiterName", "" },
                { "hfWaiterCode", "" }, { "hfTotalAmount", "60" }, { "hfTotalCharges", "60" }, { "hfExtendKeyValues", "" } });
            Assert.StartsWith("ok|", consumed);
            // The debt row is found through the consume's bill number.
            string debt = Scalar("SELECT RID FROM va_Charge_Customer_Debts WHERE Consume_BizNo='" + consumed.Substring(3) + "'").ToString();
            string page = M + "/customer/debt_editlist.aspx";
            Assert.Contains(customer, Callback(page, "PageTo|$|1"));
            // Passing the same id twice counts as two selections and is refused; only one debt can
            // be settled per call.
            Assert.Contains("每次只能选中一项", Callback(page, "JZ|" + debt + "," + debt + "$|1"));
            // Settling sets Is_Repaied to 1 and puts the customer in the repaid list.
            Assert.Contains("结账成功", Callback(page, "JZ|" + debt + "$|1"));
            Assert.Equal("1", Scalar("SELECT Is_Repaied FROM va_Charge_Customer_Debts WHERE RID=" + debt).ToString());
            Assert.Contains(customer, Callback(M + "/customer/debt_list.aspx?issearch=1&isrepaied=1", "PageTo|$|1"));
            // Undoing the settlement sets Is_Repaied back to 0.
            Assert.Contains("撤销结账成功", Callback(page, "CXJZ|" + debt + "$|1"));
            Assert.Equal("0", Scalar("SELECT Is_Repaied FROM va_Charge_Customer_Debts WHERE RID=" + debt).ToString());
        }
    }
}
