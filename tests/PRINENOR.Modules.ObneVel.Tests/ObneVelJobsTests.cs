/*
 * Exercises the member-management back office of a running site as an administrator, one business
 * flow per test: members, wallet charges and consumption, point cards, vouchers, SMS, levels,
 * goods, gifts and marketing rules. Each test instance signs in first. Act posts an edit form to a
 * ?act= address and returns the reply text. Callback fetches a list page and posts an ASP.NET
 * client callback on it. NewMember derives card and mobile from the instance's time suffix u, and
 * later steps locate rows by regex in the returned markup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using PRINENOR.Tests;
using PRINENOR.Utils;
using Xunit;

namespace PRINENOR.Modules.ObneVel.Tests
{
    /// <summary>
    /// 017 会员管理（/modules/member/...）的各项业务，在运行中的站点上以管理员身份操作（地址取 PRINENOR_SITE_URL）。
    /// 编辑页以 ?act=... 提交表单；列表页以 ASP.NET 客户端回调（__CALLBACKPARAM="动作|选中项$附加值|页码"）取数据、执行动作。
    /// </summary>
    [Trait("site", "1")]
    public partial class ObneVelJobsTests
    {
        private const string M = "/modules/member/";
        /// <summary>
        /// One client per test instance carries the signed-in session, and the partial class's
        /// other files use it too.
        /// </summary>
        private readonly SiteClient site = new SiteClient();
        // 每次运行不同的卡号、手机号、名称
        private readonly string u = DateTime.Now.ToString("HHmmssfff");

        /// <summary>
        /// xUnit creates a new instance for each test, so every test signs in afresh and fails at
        /// once if the sign-in is refused.
        /// </summary>
        public ObneVelJobsTests()
        {
            Assert.True(site.SignIn());
        }

        /// <summary>
        /// Replies are plain text: "ok", "ok|" plus a key, "01|" plus a validation message, or a
        /// bare error message.
        /// </summary>
        private string Act(string page, Dictionary<string, string> form)
        {
            return site.Post(M + page, form);
        }

        /// <summary>
        /// Fetches the page before posting, since the callback is sent as a postback of that page's
        /// markup. For example, "Del|12$|1" acts on row 12 and redraws page 1.
        /// </summary>
        private string Callback(string page, string param)
        {
            string html = site.Get(M + page);
            return site.PostBack(M + page, html, new Dictionary<string, string> { { "__CALLBACKID", "__Page" }, { "__CALLBACKPARAM", param } });
        }

        /// <summary>
        /// Posts the full registration form with fixed sex, birth date, address and level 01; only
        /// the name, card and mobile vary.
        /// </summary>
        private string Register(string name, string card, string mobile)
        {
            return Act("member/member_register.aspx?act=add", new Dictionary<string, string> {
                { "txtName", name }, { "ddlSex", "男" }, { "txtBirthDate", "1990-01-02" }, { "txtAddress", "杭州" }, { "txtMobileNo", mobile },
                { "txtWeixinNo", "" }, { "txtEmail", "" }, { "txtLevel_hiddenValue", "01" }, { "txtCardNo", card }, { "txtIntroducerName", "" },
                { "hfIntroducerID", "" }, { "txtSalesmanName", "" }, { "hfSalesmanCode", "" }, { "txtIDCardNo", "" }, { "txtPhoto", "" },
                { "province1", "" }, { "city1", "" }, { "zone1", "" }, { "txtRemark", "" } });
        }

        // 会员列表按卡号检索（searchfield=1）所得的行：会员ID 与账户余额
        private string[] MemberRow(string card)
        {
            // Matches the row whose second cell is the card. Group 1 is the leading id cell, and
            // group 2 is the sixth cell, read as the balance, e.g. "110.00".
            Match m = Regex.Match(Callback("member/member_editlist.aspx?issearch=1&searchfield=1&keywords=" + card, "PageTo||1"),
                "<tr><td>(\\d+)</td><td>" + card + "</td>(?:<td>[^<]*</td>){3}<td>([\\d.]+)</td>");
            Assert.True(m.Success, "member " + card + " not in the list");
            return new[] { m.Groups[1].Value, m.Groups[2].Value };
        }

        // 项目字典新增一个库存管理的商品
        private string NewItem(string category, string itemCode, string name, string price, string memberPrice)
        {
            // ddlStockManage 1 marks the item as stock-managed. Price and member price pass
            // through as the strings given.
            return Act("goods/chargeitem_edit.aspx?act=add", new Dictionary<string, string> {
                { "ddlCategory", category }, { "ddlCommisionType", "0" }, { "ddlStockManage", "1" }, { "hfKey", "" }, { "hfShopCode", "001" }, { "rbnItemType", "2" },
                { "txtCommisionXS", "0" }, { "txtInputCode", "sp" }, { "txtItemCode", itemCode }, { "txtItemName", name }, { "txtMemberDiscount", "1" },
                { "txtMemberPrice", memberPrice }, { "txtMinLevelNumber", "0" }, { "txtPrice", price }, { "txtRemark", "" }, { "txtUnit", "瓶" } });
        }

        /// <summary>
        /// Card and mobile both come from u, so one test instance can make only one member this
        /// way. A second call reuses the card, and Register then answers with the duplicate-card
        /// message instead of "ok".
        /// </summary>
        private string NewMember(out string card, out string mobile)
        {
            card = "T" + u;
            // u has nine digits, so dropping the first keeps eight and the mobile has eleven: u
            // "143015123" gives "13943015123".
            mobile = "139" + u.Substring(1);
            Assert.Equal("ok", Register("会员" + u, card, mobile));
            // Returns the member id read back from the list, not from the register reply.
            return MemberRow(card)[0];
        }

        /// <summary>
        /// Wallet charge with pay type 3. The donate amount is added on top, so charging 100 with
        /// 10 leaves a balance of 110.00.
        /// </summary>
        private string Charge(string id, string card, string mobile, string amount, string donate)
        {
            return Act("charge/member_charge.aspx?act=add", new Dictionary<string, string> {
                { "hfMemberName", "会员" + u }, { "hfMemberID", id }, { "hfCardNo", card }, { "hfMobileNo", mobile },
                { "txtPayAmount", amount }, { "txtDonateAmount", donate }, { "ddlPayTypes", "3" }, { "txtRemark", "" } });
        }

        /// <summary>
        /// Settles one line of the fixed item X01 at the given price and quantity with no discount,
        /// so total, charges and pay amount are the same figure.
        /// </summary>
        private string Consume(string id, string card, string mobile, decimal price, int quantity, string payType)
        {
            // F2 gives two decimals, e.g. 30m × 2 becomes "60.00".
            string amount = (price * quantity).ToString("F2");
            return Act("consume/charge_v2.aspx?act=add&sk=0&zl=0", new Dictionary<string, string> {
                { "hfMemberName", "会员" + u }, { "hfMemberID", id }, { "hfCardNo", card }, { "hfMobileNo", mobile },
                { "hfTotalAmount", amount }, { "hfTotalCharges", amount }, { "hfPayAmount", amount }, { "txtRemark", "" }, { "hfStrategyCode", "" },
                { "txtDebtCustomerName", "" }, { "txtDebtMobileNo", "" }, { "hfVoucherNo", "" }, { "hfVoucherFaceValue", "0" }, { "ddlPayTypes", payType },
                { "hfItemType", "1" }, { "hfItemCategory", "01" }, { "hfItemName", "洗车" }, { "hfItemCode", "X01" }, { "hfUnit", "次" },
                { "hfPrice", price.ToString("F2") }, { "txtFinalPrice", price.ToString("F2") }, { "txtQuantity", quantity.ToString() },
                { "hfAmount", amount }, { "txtWaiterName", "" }, { "hfWaiterCode", "" } });
        }

        /// <summary>
        /// Adds two units, checks the empty-name refusal, deletes the second unit by the RID read
        /// from its row and checks it is gone, then adds an employee to shop 001.
        /// </summary>
        [Fact]
        public void BasicData_UnitsAndEmployees_AddListDelete()
        {
            foreach (string name in new[] { "盒" + u, "箱" + u })
            {
                Assert.Equal("ok", Act("basic/unit_edit.aspx?act=add", new Dictionary<string, string> { { "txtUnitName", name }, { "txtInputCode", "h" } }));
            }
            Assert.Equal("01|[单位名称]该项不能为空!", Act("basic/unit_edit.aspx?act=add", new Dictionary<string, string> { { "txtUnitName", "" }, { "txtInputCode", "" } }));
            string list = Callback("basic/unit_editlist.aspx", "PageTo||1");
            string rid = Regex.Match(list, "<tr><td>(\\d+)</td><td>箱" + u + "</td>").Groups[1].Value;
            Assert.Contains("盒" + u, list);
            // The RID is the first cell of the row holding the name, and the callback answers "0|"
            // plus the message.
            Assert.Equal("0|删除成功！", Callback("basic/unit_editlist.aspx", "Del|" + rid + "$|1"));
            Assert.DoesNotContain("箱" + u, Callback("basic/unit_editlist.aspx", "PageTo||1"));

            Assert.Equal("ok", Act("basic/employee_edit.aspx?act=add", new Dictionary<string, string> { { "ddlShops", "001" }, { "txtEmployeeName", "员工" + u }, { "txtInputCode", "yg" } }));
            Assert.Contains("员工" + u, Callback("basic/employee_editlist.aspx", "PageTo||1"));
        }

        [Fact]
        public void BasicData_ExpressCompanies_AddTwoAfterTheSeededOnes_EmptyNameRefused()
        {
            foreach (string name in new[] { "中通" + u, "韵达" + u })
            {
                Assert.Equal("ok", Act("basic/expresscompany_edit.aspx?act=add", new Dictionary<string, string> { { "hfKey", "" }, { "txtName", name }, { "txtInputCode", "kd" } }));
            }
            // The refusal is matched with Contains, so any message text containing 不能为空 passes.
            Assert.Contains("不能为空", Act("basic/expresscompany_edit.aspx?act=add", new Dictionary<string, string> { { "hfKey", "" }, { "txtName", "" }, { "txtInputCode", "" } }));
            Assert.Contains("韵达" + u, Callback("basic/expresscompany_editlist.aspx", "PageTo||1"));
        }

        /// <summary>
        /// Walks the member lifecycle: duplicate card refused, edit, a lost report allowed only
        /// once, restore, and a card-number change that keeps the member id.
        /// </summary>
        [Fact]
        public void Members_RegisterEditFreezeChangeCard()
        {
            string card, mobile;
            string id = NewMember(out card, out mobile);
            Assert.Equal("会员卡号[" + card + "]已经存在！", Register("重复", card, "137" + u.Substring(1)));
            Assert.Equal("ok", Act("member/member_modify.aspx?act=update", new Dictionary<string, string> {
                { "hfKey", id }, { "txtName", "改名" + u }, { "ddlSex", "女" }, { "txtBirthDate", "1991-02-03" }, { "txtAddress", "杭州" },
                { "txtMobileNo", mobile }, { "txtEmail", "" }, { "txtIDCardNo", "" }, { "txtPhoto", "" }, { "txtRemark", "" }, { "txtWeixinNo", "" },
                { "province1", "" }, { "city1", "" }, { "zone1", "" } }));
            Assert.Contains("改名" + u, Callback("member/member_editlist.aspx?issearch=1&searchfield=1&keywords=" + card, "PageTo||1"));

            var member = new Dictionary<string, string> { { "hfMemberID", id } };
            Assert.StartsWith("ok|", Act("member/member_freeze.aspx?act=save", member));
            // Freezing twice is refused: a second lost report on an already frozen member gets the
            // message instead of "ok|".
            Assert.Equal("该会员已经挂失，不能重复挂失！", Act("member/member_freeze.aspx?act=save", member));
            Assert.StartsWith("ok|", Act("member/member_unfreeze.aspx?act=save", member));
            Assert.StartsWith("ok|", Act("member/member_change_cardno.aspx?act=save", new Dictionary<string, string> { { "hfMemberID", id }, { "hfCardNo", card }, { "txtNewCardNo", card + "N" } }));
            // The member is found under the new card number with the same id, so the change keeps
            // the same member record.
            Assert.Equal(id, MemberRow(card + "N")[0]);
        }

        [Fact]
        public void Members_ARegisteredMemberOpensInTheOtherPartsMemberPages()
        {
            string card, mobile;
            string id = NewMember(out card, out mobile);
            // 007's and 025's member_modify, and 007's member lookup that 023's counter pages call
            Assert.Contains("会员" + u, site.Get("/bizcomponents/member/member_modify.aspx?MemberID=" + id));
            // The status must be 200; a body that merely contains the name is not enough.
            Assert.Equal(System.Net.HttpStatusCode.OK, site.Status);
            Assert.Contains("会员" + u, site.Get("/modules/membershop/mobile/member/member_modify.aspx?MemberID=" + id));
            Assert.Equal(System.Net.HttpStatusCode.OK, site.Status);
            // The lookup by mobile returns JSON whose memberID is the id the list showed.
            Assert.Contains("\"memberID\":\"" + id + "\"", site.Get("/bizcomponents/member/datasrc/get_memberinfo.aspx?keytype=mobileno&key=" + mobile));
        }

        [Fact]
        public void Charge_AMemberRegisteredHereIsChargedIn023AndAgainHere()
        {
            string card, mobile;
            string id = NewMember(out card, out mobile);
            // 023 checks the codes 017 wrote, and 017 then the ones 023 wrote
            Assert.StartsWith("ok", site.Post("/modules/membershop/charge/member_charge.aspx?act=add", new Dictionary<string, string> {
                { "hfMemberName", "会员" + u }, { "hfMemberID", id }, { "hfCardNo", card }, { "hfMobileNo", mobile },
                { "txtPayAmount", "100" }, { "txtDonateAmount", "0" }, { "ddlPayTypes", "3" }, { "txtRemark", "" }, { "hfPayonlineOrderNo", "" } }));
            Assert.StartsWith("ok|", Charge(id, card, mobile, "10", "0"));
            // 100 charged in the other module plus 10 here gives 110.00.
            Assert.Equal("110.00", MemberRow(card)[1]);
        }

        [Fact]
        public void Charge_ChargesTheAccountAndCancelsTheBillOnce()
        {
            string card, mobile;
            string id = NewMember(out card, out mobile);
            // 100 paid plus 10 donated gives 110.00. A zero amount is then refused without
            // changing the balance.
            Assert.StartsWith("ok|", Charge(id, card, mobile, "100", "10"));
            Assert.Equal("01|[充值金额]该项必须为大于0的数字!", Charge(id, card, mobile, "0", "0"));
            Assert.Equal("110.00", MemberRow(card)[1]);

            // The bill id is the value of the checkbox in the row that holds the card, and
            // (?:<td>[^<]*</td>)* skips the cells in between.
            string charge = Regex.Match(Callback("charge/walletcharge.editlist.aspx", "PageTo||1"), "<td>" + card + "</td>(?:<td>[^<]*</td>)*<td><input type=\"checkbox\" name=\"chkItem\" value=\"(\\d+)\"").Groups[1].Value;
            // In the reply the second field is 1 on success and 0 on failure, as the repeated
            // cancel below shows.
            Assert.StartsWith("0|1|撤单成功！", Callback("charge/walletcharge.editlist.aspx", "CX|" + charge + "$误充|1"));
            Assert.Equal("0|0|撤单失败：该单已经撤销过，不能再次撤销！", Callback("charge/walletcharge.editlist.aspx", "CX|" + charge + "$误充|1"));
            // Cancelling takes back both the 100 paid and the 10 donated, so the balance returns
            // to 0.00.
            Assert.Equal("0.00", MemberRow(card)[1]);
        }

        [Fact]
        public void Consume_SettlesFromTheWalletAndReturnsTheBill()
        {
            string card, mobile;
            string id = NewMember(out card, out mobile);
            // no bonus: 赠送金额 as the charge page opens
            Assert.StartsWith("ok|", Charge(id, card, mobile, "100", Regex.Match(site.Get(M + "charge/member_charge.aspx"), "value=\"([^\"]*)\" name=\"txtDonateAmount\"").Groups[1].Value));
            // Pay type "2" draws on the wallet here: 100 charged, 60 consumed, 40 left.
            string bizNo = Consume(id, card, mobile, 30m, 2, "2");
            Assert.StartsWith("ok|", bizNo);
            // 500 exceeds the balance of 40, so the bill is refused with the balance quoted, and
            // the next assert shows that nothing was taken.
            Assert.Equal("会员账户余额（40.00）不足！", Consume(id, card, mobile, 500m, 1, "2"));
            Assert.Equal("40.00", MemberRow(card)[1]);

            // 单据ID（Charge_ID）是该行勾选框的值
            string charge = Regex.Match(Callback("consume/chargebook_editlist.aspx", "PageTo||1"), "<tr><td>" + bizNo.Substring(3) + "</td>(?:<td>[^<]*</td>)*<td><input type=\"checkbox\" name=\"chkItem\" value=\"(\\d+)\"").Groups[1].Value;
            // Cancelling the consumption returns the 60, bringing the balance back to 100.00.
            Assert.StartsWith("0|1|撤单成功！", Callback("consume/chargebook_editlist.aspx", "CX|" + charge + "$退货|1"));
            Assert.Equal("100.00", MemberRow(card)[1]);
            // The cancelled bill's number still appears in the consumption item list.
            Assert.Contains("<td>" + bizNo.Substring(3) + "</td>", Callback("consume/charge_item_editlist.aspx", "PageTo||1"));
        }

        /// <summary>
        /// Card type 1 is sold by count and type 2 by period. Selling the type 2 card without a
        /// term is refused, and with the current month as yyyyMM it is accepted.
        /// </summary>
        [Fact]
        public void PointCards_AddSellAndConsumeCounts()
        {
            string card, mobile;
            string id = NewMember(out card, out mobile);
            Func<string, string, string, string> addCard = (name, type, quantity) => Act("pointcard/pointcard_edit.aspx?act=add", new Dictionary<string, string> {
                { "rbnCardType", type }, { "txtCardName", name }, { "ddlEnableRule", "1" }, { "txtSrvCount", quantity }, { "hfCardPrice", "200" },
                { "txtRemark", "" }, { "rbnStatus", "1" }, { "hfItemType", "1" }, { "hfItemName", "洗车" }, { "hfItemCode", "X01" }, { "hfUnit", "次" },
                { "hfPrice", "30" }, { "txtDiscountedPrice", "20" }, { "txtQuantity", quantity }, { "hfAmount", "200" }, { "hfTotalAmount", "200" } });
            Assert.Equal("ok", addCard("次卡" + u, "1", "10"));
            Assert.Equal("ok", addCard("月卡" + u, "2", "10"));
            // A negative quantity is refused during value assignment with the message shown.
            Assert.Equal("数据赋值及校验失败：单价和数量均不能为负数！", addCard("错卡" + u, "1", "-1"));

            // The sale page is read once, and sell picks each card's option value from it by the
            // card name.
            string sale = site.Get(M + "pointcard/pointcard_sale.aspx");
            Func<string, string, string> sell = (cardName, terms) => Act("pointcard/pointcard_sale.aspx?act=add", new Dictionary<string, string> {
                { "hfMemberName", "会员" + u }, { "hfMemberID", id }, { "hfCardNo", card }, { "hfMobileNo", mobile },
                { "ddlPointCards", Regex.Match(sale, "value=\"(\\d+)\">" + cardName + "<").Groups[1].Value }, { "terms", terms }, { "ddlPayTypes", "3" }, { "txtRemark", "" } });
            Assert.Equal("ok", sell("次卡" + u, ""));
            Assert.Equal("01|必须选择至少一个购买期间!", sell("月卡" + u, ""));
            string month = DateTime.Today.ToString("yyyyMM");
            Assert.Equal("ok", sell("月卡" + u, month));

            string sales = Callback("pointcard/pointcard_sale_editlist.aspx", "PageTo||1");
            // Without RegexOptions.Singleline the .*? cannot cross a line break, so the card-name
            // cell and its pointCard input must sit on one line of the markup.
            string memberCard = Regex.Match(site.Get(M + "consume/get_member_pointcardlist.aspx?memberid=" + id),
                "<td>次卡" + u + "</td>.*?name=\"pointCard\" value=\"(\\d+)\"").Groups[1].Value;
            Assert.Contains("次卡" + u, sales);
            Func<string, string> use = q => Act("consume/pointcard_charge.aspx?act=add", new Dictionary<string, string> {
                { "hfMemberName", "会员" + u }, { "hfMemberID", id }, { "hfCardNo", card }, { "hfMobileNo", mobile }, { "pointCard", memberCard },
                { "txtConsumeQuantity", q }, { "txtRemark", "" }, { "txtWaiter", "" }, { "txtWaiter_hiddenValue", "" } });
            // The card holds 10 uses: taking 3 leaves 7, so asking for 8 next is refused.
            Assert.StartsWith("ok|", use("3"));
            Assert.Equal("计次消费卡“次卡" + u + "”的可用次数不足！", use("8"));
            // 计次卡余次：余额合计过千的卡也列出
            for (int i = 0; i < 5; i++) Assert.Equal("ok", sell("次卡" + u, ""));
            // One sale plus five more, at a card price of 200 each, make 1200 in all, and the card
            // must still be listed.
            Assert.Contains("<td>次卡" + u + "</td>", Callback("query/memberpointcard_remaining_list.aspx", "PageTo||1"));
            // An empty quantity gets the validation reply.
            Assert.Equal("01|划次数量不能为空!", use(""));
        }

        /// <summary>
        /// Creates a voucher, checks the empty-name refusal, finds it by a name search, then
        /// releases more of it.
        /// </summary>
        [Fact]
        public void Vouchers_CreateReleaseAndList()
        {
            Func<string, string> create = name => Act("voucher/voucher_create_release.aspx?act=add", new Dictionary<string, string> {
                { "txtVoucherName", name }, { "txtFaceValue", "10" }, { "txtLimitMinConsumeAmountPerBill", "0" }, { "txtReleaseQuantity", "3" },
                { "rbnYxqOptions", "2" }, { "txtTakeEffectDate", "2026-01-01" }, { "txtExpireDate", "2099-12-31" } });
            Assert.Equal("ok", create("券" + u));
            Assert.Equal("01|代金券名称不能为空!", create(""));
            string code = Regex.Match(Callback("voucher/voucher_editlist.aspx", "PageTo||1"), "<tr><td>(\\d+)</td><td>券" + u + "</td>").Groups[1].Value;
            // The new voucher must not also appear on page 2.
            Assert.DoesNotContain("<td>券" + u + "</td>", Callback("voucher/voucher_editlist.aspx", "PageTo||2"));
            // 按名称查询只列出该券
            site.PostBack(M + "voucher/voucher_editlist.aspx", site.Get(M + "voucher/voucher_editlist.aspx"), new Dictionary<string, string> { { "txtKeyWords", "券" + u }, { "ddlDateRule", "1" }, { "btnSearch", "查询" } });
            // The search redirects to a list address, and its last path segment, query included,
            // is reused as the callback page.
            string found = Callback("voucher/" + site.Location.Substring(site.Location.LastIndexOf('/') + 1), "PageTo||1");
            Assert.Contains("<td>券" + u + "</td>", found);
            Assert.DoesNotContain("<td>20元券</td>", found);
            Assert.Equal("ok", Act("voucher/voucher_release.aspx?act=add", new Dictionary<string, string> {
                { "hfKey", code }, { "rbnYxqOptions", "1" }, { "txtTakeEffectDate", "" }, { "txtExpireDate", "" }, { "txtReleaseQuantity", "2" } }));
            // Counts the cells that hold the voucher code followed by digits: 3 from creation plus
            // 2 from this release make 5.
            Assert.Equal(5, Regex.Matches(Callback("voucher/voucher_instances.aspx?vouchercode=" + code, "PageTo||1"), "<tr><td>" + code + "\\d+</td>").Count);
        }

        [Fact]
        public void Sms_QueuesFreeTextAndRefusesAnEmptySend()
        {
            Func<string, string, string> free = (content, mobiles) => Act("sms/sms_send_free.aspx?act=add", new Dictionary<string, string> {
                { "txtContent", content }, { "ddlSendReason", "1" }, { "ckbSaveTemplate", "" }, { "rbnSendOption", "1" }, { "txtMobileNo", mobiles }, { "txtPlanningSendDate", "" } });
            // Several mobiles go in one field, separated by |.
            Assert.Equal("ok", free("短信" + u, "13800000001|13800000002"));
            Assert.Equal("01|[短信内容]该项不能为空!", free("", "13800000001"));
            // rbnSendOption 2 schedules the send, and a planned time in the past is refused.
            Assert.Equal("01|定时发送时间必须晚于当前时间!", Act("sms/sms_send_free.aspx?act=add", new Dictionary<string, string> {
                { "txtContent", "x" }, { "ddlSendReason", "1" }, { "rbnSendOption", "2" }, { "txtMobileNo", "13800000001" }, { "txtPlanningSendDate", "2001-01-01 10:00" } }));
            // 没有选好会员时（本会话的发送名单为空），发给所选会员被拒绝
            Assert.Equal("01|发送对象的数量不能为0!", Act("sms/sms_send.aspx?act=add", new Dictionary<string, string> {
                { "txtContent", "会员日" }, { "ddlSendReason", "1" }, { "rbnSendOption", "1" }, { "txtPlanningSendDate", "" } }));

            // 生日祝福发给生日（月、日）为所选日期的会员
            string card, mobile;
            // The member's birth date comes from Register. The greeting below is for a date with
            // the same month and day, so this member is among the recipients.
            NewMember(out card, out mobile);
            Assert.Equal("ok", Act("sms/member_birthday_greet.aspx?act=add&birthdate=2026-01-02", new Dictionary<string, string> {
                { "txtContent", "生日快乐" + u }, { "rbnSendOption", "1" }, { "txtPlanningSendDate", "" } }));
            // This class's constructor does not call WebContext.Use, so it is called here before
            // DBConfig is read for the direct query.
            WebContext.Use();
            // Send_Reason '3' together with the member's mobile selects this greeting's queued
            // message, whose content must be the posted text.
            Assert.Equal("生日快乐" + u, SQLHelper.ExecuteScalar(PRINENOR.FX.Core.Config.DBConfig.ConnectionString, CommandType.Text,
                "SELECT M.SMS_Content FROM va_SMS_Send_Master M INNER JOIN va_SMS_Send_Items I ON I.MasterID=M.RID WHERE I.MobileNo=@m AND M.Send_Reason='3'",
                SQLHelper.MakeInParam("@m", SqlDbType.VarChar, mobile)));
        }

        [Fact]
        public void BasicData_MemberLevelsAndNoticeTemplates()
        {
            // The level code is L plus the last four digits of u, e.g. u "143015123" gives L5123,
            // and the suffixes a and b make the two levels.
            string code = "L" + u.Substring(5);
            foreach (string c in new[] { code + "a", code + "b" })
            {
                Assert.Equal("ok", Act("basic/memberlevel_edit.aspx?act=add", new Dictionary<string, string> { { "txtLevelCode", c }, { "txtLevelName", "级别" + c }, { "txtLevelValue", "3" } }));
            }
            Assert.Equal("01|[级别名称]该项不能为空!", Act("basic/memberlevel_edit.aspx?act=add", new Dictionary<string, string> { { "txtLevelCode", code + "c" }, { "txtLevelName", "" }, { "txtLevelValue", "3" } }));
            Assert.Equal("ok", Act("basic/memberlevel_edit.aspx?act=update", new Dictionary<string, string> { { "hfKey", code + "a" }, { "txtLevelName", "白银" + u }, { "txtLevelValue", "4" } }));
            Assert.Equal("0|删除成功！", Callback("basic/memberlevel_editlist.aspx", "Del|" + code + "b$|1"));
            // Level 01 is what Register assigns, so members belong to it and it cannot be deleted.
            Assert.Equal("0|删除失败：有会员属于该级别，不能删除！", Callback("basic/memberlevel_editlist.aspx", "Del|01$|1"));
            string levels = Callback("basic/memberlevel_editlist.aspx", "PageTo||1");
            Assert.Contains("<td>" + code + "a</td><td>白银" + u + "</td>", levels);
            Assert.DoesNotContain(code + "b", levels);

            // 业务通知模板：页面上的各模板连同改过的一条保存后，页面显示新文字
            string page = M + "basic/system_biztransaction_notify_template_edit.aspx";
            // Every template field on the page is gathered so that the save posts them all, with
            // only one of them changed.
            var templates = new Dictionary<string, string>();
            // The pattern expects value before name, and a field name of txt_ followed by capitals
            // and underscores.
            foreach (Match m in Regex.Matches(site.Get(page), "value=\"([^\"]*)\" name=\"(txt_[A-Z_]+)\""))
            {
                // Values are HTML-decoded so they are posted as the text they display, not as
                // their escaped markup.
                templates[m.Groups[2].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[1].Value);
            }
            string gift = templates["txt_DONATE_GIFT_NOTIFICATION_MSG"];
            templates["txt_DONATE_GIFT_NOTIFICATION_MSG"] = gift + u;
            Assert.Equal("ok", Act("basic/system_biztransaction_notify_template_edit.aspx?act=save", templates));
            Assert.Contains(gift + u, System.Net.WebUtility.HtmlDecode(site.Get(page)));
            // The original text is saved back, so the site's template is left as it was found.
            templates["txt_DONATE_GIFT_NOTIFICATION_MSG"] = gift;
            Assert.Equal("ok", Act("basic/system_biztransaction_notify_template_edit.aspx?act=save", templates));
        }

        [Fact]
        public void Members_LevelChangeAndAccountCorrection()
        {
            string card, mobile;
            string id = NewMember(out card, out mobile);
            Func<string, string, string> level = (from, to) => Act("member/member_change_level.aspx?act=save", new Dictionary<string, string> { { "hfMemberID", id }, { "hfLevelCode", from }, { "ddlMemberLevel", to } });
            // Moving from 01 to 02 succeeds. A change whose old and new levels are both 02 is
            // refused.
            Assert.StartsWith("ok|", level("01", "02"));
            Assert.Equal("01|新级别与老级别不能相同!", level("02", "02"));
            // The level column is the fourth cell after the card, and 02 must show as 银卡会员.
            Assert.Matches("<td>" + card + "</td>(?:<td>[^<]*</td>){2}<td>银卡会员</td>", Callback("member/member_editlist.aspx?issearch=1&searchfield=1&keywords=" + card, "PageTo||1"));

            Charge(id, card, mobile, "30", "0");
            // A normal charge leaves no discrepancy, so the correction reports that nothing needs
            // fixing.
            Assert.Equal("该会员账户无异常，无须修正！", Act("member/member_account_correct.aspx?act=save", new Dictionary<string, string> { { "hfMemberID", id } }));
            Assert.Equal("01|[会员ID]该项不能为空!", Act("member/member_account_correct.aspx?act=save", new Dictionary<string, string> { { "hfMemberID", "" } }));
        }

        [Fact]
        public void DayAccount_SettlesTheOperatorsBillsAndTheNextDayStartsEmpty()
        {
            string card, mobile;
            string id = NewMember(out card, out mobile);
            Charge(id, card, mobile, "100", "0");
            Assert.StartsWith("ok|", Consume(id, card, mobile, 30m, 1, "1"));
            // Before settling, the two count fields matched here must be non-zero.
            Assert.Matches("\"czskbs\":\"[1-9]\\d*\".*\"xfskbs\":\"[1-9]\\d*\".*\"cost_points\":\"\\d+\"", site.Get(M + "consume/get_dayaccount_statdata.aspx"));

            // 日结（菜单“日结”）结清本操作员到此刻（精确到秒）为止的单据，此后的统计从零开始
            System.Threading.Thread.Sleep(1000);
            // The one-second pause before settling puts the charge and the consumption in an
            // earlier second than the settlement, which counts bills to the second.
            Assert.Equal("ok", Act("consume/_dayaccount.aspx?act=add", new Dictionary<string, string>()));
            Assert.Contains(DateTime.Today.ToString("yyyy-MM-dd"), site.Get(M + "consume/_dayaccount.aspx"));
            // After settling, the same statistics start again from zero.
            string empty = site.Get(M + "consume/get_dayaccount_statdata.aspx");
            Assert.Contains("\"czskbs\":\"0\",\"cztkbs\":\"0\"", empty);
            Assert.Contains("\"cost_points\":\"0\"", empty);
        }

        [Fact]
        public void BusinessNotice_ChargeNoticeIsQueuedFromItsTemplate()
        {
            string card, mobile;
            string id = NewMember(out card, out mobile);
            // Substring(3) strips "ok|" to leave the charge's bill number.
            string bizNo = Charge(id, card, mobile, "50", "0").Substring(3);
            Assert.Contains("txt_WALLETCHARGE_NOTIFICATION_MSG", site.Get(M + "basic/system_biztransaction_notify_template_edit.aspx"));
            // Opening the notify page for that bill queues the message, and the page's own body is
            // not checked.
            site.Get(M + "notification/biztransaction_notify.aspx?biztype=walletcharge&bizno=" + bizNo);

            WebContext.Use();
            object content = SQLHelper.ExecuteScalar(PRINENOR.FX.Core.Config.DBConfig.ConnectionString, CommandType.Text,
                "SELECT M.SMS_Content FROM va_SMS_Send_Master M INNER JOIN va_SMS_Send_Items I ON I.MasterID=M.RID WHERE I.MobileNo=@m AND M.Send_Reason='7'",
                SQLHelper.MakeInParam("@m", SqlDbType.VarChar, mobile));
            // The queued text must be filled in from the template with the member name and the
            // 50.00 amount.
            Assert.Contains("会员" + u, Convert.ToString(content));
            Assert.Contains("50.00", Convert.ToString(content));
        }

        [Fact]
        public void LogsWelcomeAndPreferences()
        {
            // The first row of the login log must be operator 0000 signed in today, with the date
            // formatted as MM/dd/yyyy.
            Assert.Contains("<td>0000</td><td>系统管理员</td><td>" + DateTime.Today.ToString("MM/dd/yyyy"), Callback("log/operator_loginlog_list.aspx", "PageTo||1"));
            Assert.StartsWith("{\"qr_xzhy\":", site.Get(M + "welcome/get_welcome_statdata.aspx"));
            site.Get(M + "_welcome.aspx");
            Assert.Equal(System.Net.HttpStatusCode.OK, site.Status);

            // Adds a menu item to the favourites by its key. An empty key is refused, and the
            // favourites list must then link the member register page.
            Assert.Equal("ok", Act("userpreferences/favmenu_takemenuitems.aspx?act=add", new Dictionary<string, string> { { "keyString", "1711" } }));
            Assert.Equal("01|请选择要添加的项目!", Act("userpreferences/favmenu_takemenuitems.aspx?act=add", new Dictionary<string, string> { { "keyString", "" } }));
            Assert.Contains("/modules/member/member/member_register.aspx", Callback("userpreferences/favmenu_editlist.aspx", "PageTo||1"));
        }

        [Fact]
        public void Goods_CategoryItemSupplierAndStockIn()
        {
            // The last four digits of u keep the category codes unique per run.
            string code = u.Substring(u.Length - 4);
            Assert.Equal("ok", Act("goods/chargeitem_category_edit.aspx?act=add", new Dictionary<string, string> { { "txtCategoryCode", "C" + code }, { "txtCategoryName", "分类" + u } }));
            Assert.Equal("01|[分类代码]该项不能为空!", Act("goods/chargeitem_category_edit.aspx?act=add", new Dictionary<string, string> { { "txtCategoryCode", "" }, { "txtCategoryName", "x" } }));
            Func<string, string, string> item = (itemCode, name) => NewItem("C" + code, itemCode, name, "30", "30");
            Assert.Equal("ok", item(Code("41"), "洗车液" + u));
            // 项目代码为数字：新增页的代码取 MAX(CAST(Item_Code AS INT))+1
            Assert.Matches("value=\"\\d+\" name=\"txtItemCode\"", site.Get(M + "goods/chargeitem_edit.aspx"));
            Assert.Equal("01|[项目名称]该项不能为空!", item(Code("42"), ""));
            Assert.Contains("洗车液" + u, Callback("goods/chargeitem_editlist.aspx?range=1", "PageTo||1"));

            Assert.Equal("ok", Act("goods/supplier_edit.aspx?act=add", new Dictionary<string, string> { { "hfKey", "" }, { "txtName", "供应商" + u }, { "txtInputCode", "gys" } }));
            // The supplier id is the cell just before the supplier's name in its list row.
            string supplier = Regex.Match(Callback("goods/supplier_editlist.aspx", "PageTo||1"), "<td>(\\d+)</td><td>供应商" + u + "</td>").Groups[1].Value;
            var bill = new Dictionary<string, string> {
                { "hfItemType", "2" }, { "hfItemCategory", "C" + code }, { "hfItemName", "洗车液" + u }, { "hfItemCode", Code("41") }, { "hfUnit", "瓶" },
                { "txtPrice", "10" }, { "txtQuantity", "5" }, { "hfAmount", "50" }, { "hfTotalAmount", "50" }, { "txtRemark", "" },
                { "txtInClass", "采购入库" }, { "txtInClass_hiddenValue", "02" }, { "txtSupplier", "供应商" + u }, { "txtSupplier_hiddenValue", "-9999" } };
            // -9999 is not an id from the supplier list, so a purchase stock-in is refused.
            Assert.Equal("01|当入库类型为‘采购入库’时，供货对象不能为空并且必须从列表中选择!", Act("goods/chargeitem_in.aspx?act=add", bill));
            // The initial stock setup is finished before the real stock-in is posted.
            Act("goods/chargeitem_initin.aspx?act=fininshinit", new Dictionary<string, string>());
            bill["txtSupplier_hiddenValue"] = supplier;
            // With the real supplier id the stock-in goes through, and the item must show in the
            // stock list.
            Assert.StartsWith("ok|", Act("goods/chargeitem_in.aspx?act=add", bill));
            Assert.Contains("洗车液" + u, Callback("goods/chargeitem_stocklist.aspx", "PageTo||1"));
        }

        [Fact]
        public void Goods_AMembersLineTakesTheItemsMemberPriceOrTheLevelsRate()
        {
            // 单价 120: one item with 会员价 100, one with none whose level 01 has the rate 0.9 (项目折扣设置-会员等级)
            string code = u.Substring(u.Length - 4);
            Assert.Equal("ok", Act("goods/chargeitem_category_edit.aspx?act=add", new Dictionary<string, string> { { "txtCategoryCode", "D" + code }, { "txtCategoryName", "分类" + u } }));
            Assert.Equal("ok", NewItem("D" + code, Code("43"), "洗车液" + Code("43"), "120", "100"));
            Assert.Equal("ok", NewItem("D" + code, Code("44"), "洗车液" + Code("44"), "120", "0"));
            // Only the second item gets a level rate: 0.9 for level 01.
            Assert.Equal("ok", Act("goods/chargeitem_discountsetting_memberlevel.aspx?act=update", new Dictionary<string, string> {
                { "hfKey", Code("44") }, { "hfItemPrice", "120" }, { "hfMemberLevelCode", "01" }, { "txtDiscount", "0.9" }, { "txtPrice", "0" } }));
            Func<string, string> discount = itemCode => site.Get(M + "consume/get_chargeitem_discount.aspx?itemcode=" + itemCode + "&levelcode=01");
            // The reply's first field gives the kind of price: 2 with the item's member price
            // 100.00, or 1 with the level rate 0.90.
            Assert.Equal("2|100.00", discount(Code("43")));
            Assert.Equal("1|0.90", discount(Code("44")));
            // 消费结算 asks it for each line added while a member is read
            Assert.Contains("get_chargeitem_discount.aspx?itemcode=", site.Get(M + "consume/charge_v2.aspx"));
        }

        [Fact]
        public void Marketing_PointsGiftExchangeVoucherAndStrategy()
        {
            string card, mobile;
            string id = NewMember(out card, out mobile);
            var member = new Dictionary<string, string> { { "hfCardNo", card }, { "hfMemberID", id }, { "hfMemberName", "会员" + u }, { "hfMobileNo", mobile }, { "txtRemark", "" } };
            // The same dictionary is reused, and only the points field changes between the two
            // posts.
            member["txtDonatePoints"] = "300";
            Assert.StartsWith("ok|", Act("sale/point_donate.aspx?act=add", member));
            member["txtDonatePoints"] = "x";
            Assert.Equal("”赠送积分“值无效！", Act("sale/point_donate.aspx?act=add", member));

            // A gift costing 100 points, with automatic stock management off.
            Assert.Equal("ok", Act("gift/gift_edit.aspx?act=add", new Dictionary<string, string> {
                { "ddlAutoStockManage", "0" }, { "ddlCategory", "" }, { "hfKey", "" }, { "hfShopCode", "001" }, { "rbnItemType", "2" }, { "txtContent", "" },
                { "txtCostPoints", "100" }, { "txtInputCode", "ys" }, { "txtItemCode", "7" + u.Substring(3) }, { "txtItemImage", "" }, { "txtItemName", "雨伞" + u }, { "txtRemark", "" }, { "txtUnit", "把" } }));
            var exchange = new Dictionary<string, string> {
                { "hfCardNo", card }, { "hfMemberID", id }, { "hfMemberName", "会员" + u }, { "hfMobileNo", mobile }, { "txtRemark", "" },
                { "hfItemCode", "7" + u.Substring(3) }, { "hfItemName", "雨伞" + u }, { "hfItemType", "2" }, { "hfUnit", "把" }, { "txtPrice", "100" },
                { "txtQuantity", "2" }, { "hfAmount", "200" }, { "hfTotalAmount", "200" } };
            // 300 points donated minus 2 × 100 exchanged leaves 100, so repeating the exchange is
            // refused.
            Assert.StartsWith("ok|", Act("sale/gift_exchange.aspx?act=add", exchange));
            Assert.Equal("该会员账户积分不足，暂时不能进行礼品兑换！", Act("sale/gift_exchange.aspx?act=add", exchange));
            // no gift picked: the view posts none of a row's fields
            var none = new Dictionary<string, string>(exchange) { ["hfTotalAmount"] = "0" };
            // Dropping the row fields while keeping the member fields reproduces an empty gift
            // list.
            foreach (string f in new[] { "hfItemCode", "hfItemName", "hfItemType", "hfUnit", "txtPrice", "txtQuantity", "hfAmount" }) none.Remove(f);
            Assert.Contains("兑换礼品清单不能为空", Act("sale/gift_exchange.aspx?act=add", none));
            Assert.Contains("雨伞" + u, Callback("query/gift_exchange_list.aspx", "PageTo||1"));

            var strategy = new Dictionary<string, string> {
                { "ckbMemberLevel", "01" }, { "ddlBizType", "1" }, { "ddlLimitCustomerType", "1" }, { "hfKey", "" }, { "hfShopCode", "001" },
                { "txtBeginDate", "2026-01-01" }, { "txtEndDate", "2099-12-31" }, { "txtStrategyDesc", "" }, { "txtStrategyName", "充值送" + u } };
            Assert.StartsWith("ok|", Act("sale/salestrategy_edit.aspx?act=add", strategy));
            strategy["ddlLimitCustomerType"] = "2";
            // Limit type 2 is refused for biz type 1, the charge business.
            Assert.Equal("01|对于充值业务，“限定人群”不能为散客!", Act("sale/salestrategy_edit.aspx?act=add", strategy));
            Assert.Contains("充值送" + u, Callback("sale/salestrategy_editlist.aspx?range=1", "PageTo||1"));
        }

        [Fact]
        public void Shops_EditionAllowsOneShopAndTheNameIsRequired()
        {
            var shop = new Dictionary<string, string> { { "txtShopName", "二店" + u }, { "txtShopPhone", "1" }, { "txtShopAddress", "x" } };
            // Adding a shop is refused: this edition allows one shop, and shop 001, used
            // throughout these tests, already counts.
            Assert.Equal("该版本的软件最多只能添加 1 个门店！", Act("basic/shop_edit.aspx?act=add", shop));
            // Updating the existing shop 001 with an empty name gets the required-field message.
            shop["hfKey"] = "001";
            shop["txtShopName"] = "";
            Assert.Equal("01|[门店名称]该项不能为空!", Act("basic/shop_edit.aspx?act=update", shop));
        }
    }
}
