/*
 * Integration tests that drive the module's pages through form posts, page callbacks and plain
 * GETs. Each check compares the exact reply string or looks for an HTML fragment in a list page.
 * Most tests first create their own gifts, goods, members or strategies, using codes made by Code.
 * They then post business steps in the order the pages require, such as closing initial stock
 * before an in-bill, or confirming, shipping and receiving an order before a cancel is tried.
 * Finally they check lists, lookups and, through Sql, values read straight from the database.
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
    /// 017：礼品与商品的出入库和库存、积分商城、礼品兑换单的撤单、消费营销策略、挂账、公告、经营分析与下拉数据源。
    /// 礼品与项目代码为数字（新代码取 MAX(CAST(Item_Code AS INT))+1）。
    /// </summary>
    public partial class ObneVelJobsTests
    {
        /// <summary>
        /// Appends u from its fourth character onward to the prefix, so two calls with different
        /// prefixes give two distinct codes for the same u.
        /// </summary>
        private string Code(string prefix)
        {
            return prefix + u.Substring(3);
        }

        /// <summary>
        /// Posts the gift add form and returns the page reply: "ok", or an error text such as the
        /// duplicate-code message. Only code, name and image vary. A gift saved with an empty image
        /// can still be created, but it is refused later when it is offered in the gift shop.
        /// </summary>
        private string NewGift(string code, string name, string image)
        {
            return Act("gift/gift_edit.aspx?act=add", new Dictionary<string, string> {
                { "ddlAutoStockManage", "0" }, { "ddlCategory", "" }, { "hfKey", "" }, { "hfShopCode", "001" }, { "rbnItemType", "2" }, { "txtContent", "" },
                { "txtCostPoints", "100" }, { "txtInputCode", "lp" }, { "txtItemCode", code }, { "txtItemName", name }, { "txtItemImage", image }, { "txtRemark", "" }, { "txtUnit", "个" } });
        }

        // 入库单、出库单（classField 为 txtInClass 或 txtOutClass）：一行明细
        private static Dictionary<string, string> Bill(string classField, string classCode, string party, string code, string name, string quantity)
        {
            // classCode goes into the _hiddenValue companion and the visible class text stays
            // empty. The goods out-bill test shows that the page checks the hidden value, not the
            // text. Price is fixed at 10 and only quantity comes from the caller.
            return new Dictionary<string, string> {
                { "hfItemType", "2" }, { "hfItemCategory", "" }, { "hfItemName", name }, { "hfItemCode", code }, { "hfUnit", "个" },
                { "txtPrice", "10" }, { "txtQuantity", quantity }, { "hfAmount", "0" }, { "hfTotalAmount", "0" }, { "txtRemark", "" },
                { classField, "" }, { classField + "_hiddenValue", classCode }, { "txtSupplier", party }, { "txtSupplier_hiddenValue", "" } };
        }

        // 出库单未列一行：视图不发任何一行的字段
        private static Dictionary<string, string> NoRow(Dictionary<string, string> bill)
        {
            // Works on a copy, so the caller's bill keeps its row and can still be posted
            // successfully afterwards.
            var none = new Dictionary<string, string>(bill);
            // Only per-row fields are removed; class, supplier and totals stay. The header checks
            // therefore pass and the page reaches its empty-list check.
            foreach (string f in new[] { "hfItemType", "hfItemCategory", "hfItemName", "hfItemCode", "hfUnit", "txtPrice", "txtQuantity", "hfAmount" }) none.Remove(f);
            return none;
        }

        /// <summary>
        /// Runs one scalar query with a single VarChar parameter; callers turn the result into text
        /// with Convert.ToString.
        /// </summary>
        private object Sql(string sql, string name, string value)
        {
            // Called before DBConfig.ConnectionString is read, the same order the payment tests
            // keep in their constructor.
            WebContext.Use();
            return SQLHelper.ExecuteScalar(PRINENOR.FX.Core.Config.DBConfig.ConnectionString, CommandType.Text, sql, SQLHelper.MakeInParam(name, SqlDbType.VarChar, value));
        }

        /// <summary>
        /// Covers gift stock from creation through in-bill, out-bill and the stock list.
        /// </summary>
        [Fact]
        public void Gifts_InBillOutBillAndStock()
        {
            string code = Code("81");
            Assert.Equal("ok", NewGift(code, "水杯" + u, ""));
            // Same code with a different name is still refused, so uniqueness is checked on the
            // code alone.
            Assert.Equal("系统中已经存在代码为[" + code + "]的礼品！", NewGift(code, "水壶" + u, ""));
            // The reply is not checked; this step closes initial stock entry so the in-bill that
            // follows is accepted.
            Act("gift/chargeitem_initin.aspx?act=fininshinit", new Dictionary<string, string>());
            Assert.StartsWith("ok|", Act("gift/chargeitem_in.aspx?act=add", Bill("txtInClass", "04", "厂家", code, "水杯" + u, "5")));
            var outBill = Bill("txtOutClass", "03", "仓库", code, "水杯" + u, "2");
            // With NoRow the out-bill gets past class and receiver and stops at the empty item
            // list.
            Assert.Equal("01|出库礼品清单不能为空!", Act("gift/chargeitem_out.aspx?act=add", NoRow(outBill)));
            // A gift out-bill answers "ok|" followed by more text, whereas the goods out-bill
            // below answers a bare "ok".
            Assert.StartsWith("ok|", Act("gift/chargeitem_out.aspx?act=add", outBill));
            outBill["txtSupplier"] = "";
            // The same bill that just succeeded now fails only because txtSupplier was cleared, so
            // the receiver check reads that field.
            Assert.Equal("01|收货对象不能为空!", Act("gift/chargeitem_out.aspx?act=add", outBill));
            Assert.Contains(code, Callback("gift/chargeitem_out_editlist.aspx", "PageTo||1"));
            // 实物礼品的库存：5 入 2 出
            Assert.Contains("<td>" + code + "</td><td>水杯" + u + "</td><td>3.00</td>", Callback("gift/chargeitem_stocklist.aspx", "PageTo||1"));
            // The stock-in lookup finds the new gift by its code.
            Assert.Contains(code, site.Get(M + "gift/get_chargeitem_forstockin.aspx?keywords=" + code));
        }

        /// <summary>
        /// Goods take the same in/out path as gifts, but under a category created first. The leader
        /// out-summary query is then filtered by date.
        /// </summary>
        [Fact]
        public void Goods_OutBillLowersStockAndTheLeaderQueriesFilterByDate()
        {
            string code = Code("51"), category = "D" + u.Substring(5);
            Assert.Equal("ok", Act("goods/chargeitem_category_edit.aspx?act=add", new Dictionary<string, string> { { "txtCategoryCode", category }, { "txtCategoryName", "类" + u } }));
            // ddlStockManage 1 turns stock tracking on for this item, which the stock list below
            // depends on.
            Assert.Equal("ok", Act("goods/chargeitem_edit.aspx?act=add", new Dictionary<string, string> {
                { "ddlCategory", category }, { "ddlCommisionType", "0" }, { "ddlStockManage", "1" }, { "hfKey", "" }, { "hfShopCode", "001" }, { "rbnItemType", "2" },
                { "txtCommisionXS", "0" }, { "txtInputCode", "bls" }, { "txtItemCode", code }, { "txtItemName", "玻璃水" + u }, { "txtMemberDiscount", "1" },
                { "txtMemberPrice", "20" }, { "txtMinLevelNumber", "0" }, { "txtPrice", "20" }, { "txtRemark", "" }, { "txtUnit", "瓶" } }));
            Act("goods/chargeitem_initin.aspx?act=fininshinit", new Dictionary<string, string>());
            Assert.StartsWith("ok|", Act("goods/chargeitem_in.aspx?act=add", Bill("txtInClass", "04", "厂家", code, "玻璃水" + u, "6")));
            // An empty classCode leaves txtOutClass_hiddenValue empty, which trips the class check
            // on the next line.
            var outBill = Bill("txtOutClass", "", "仓库", code, "玻璃水" + u, "2");
            Assert.Equal("01|出库分类不能为空，并且必须从列表中选择!", Act("goods/chargeitem_out.aspx?act=add", outBill));
            // Setting only the hidden value passes the class check while the visible text stays
            // empty.
            outBill["txtOutClass_hiddenValue"] = "03";
            Assert.Equal("01|出库商品清单不能为空!", Act("goods/chargeitem_out.aspx?act=add", NoRow(outBill)));
            Assert.Equal("ok", Act("goods/chargeitem_out.aspx?act=add", outBill));
            // 6 in minus 2 out leaves 4.00.
            Assert.Contains("<td>" + code + "</td><td>玻璃水" + u + "</td><td>4.00</td>", Callback("goods/chargeitem_stocklist.aspx", "PageTo||1"));

            // The unit shown is 个 from the bill's hfUnit, not 瓶 from the item record, and the
            // quantity is the 2 taken out.
            Assert.Contains("<td>" + code + "</td><td>玻璃水" + u + "</td><td>个</td><td>2.00</td>", Callback("leaderquery/chargeitem_stockoutsum_list.aspx", "PageTo||1"));
            // A begin date far in the future excludes today's out-bill.
            Assert.DoesNotContain(code, Callback("leaderquery/chargeitem_stockoutsum_list.aspx?issearch=1&begindate=2099-01-01", "PageTo||1"));
        }

        /// <summary>
        /// Walks a gift from shop listing to a member's order and on through the order states.
        /// </summary>
        [Fact]
        public void GiftShop_OffersPicturedGiftsAndCarriesAnOrderToDelivery()
        {
            string code = Code("61"), card, mobile;
            Assert.Equal("ok", NewGift(code, "毛巾" + u, "/upload/towel.jpg"));
            Assert.Equal("ok", NewGift(Code("62"), "茶叶" + u, ""));
            // Offers a gift at 50 points with a stock of 3, released. The gift is chosen by
            // txtItemName_hiddenValue, so an empty value gives the must-specify-gift error.
            Func<string, string> offer = c => Act("giftshop/gift_edit.aspx?act=add", new Dictionary<string, string> {
                { "hfKey", "" }, { "txtItemName_hiddenValue", c }, { "txtCostPoints", "50" }, { "txtStockCount", "3" }, { "rblIsReleased", "1" } });
            Assert.Equal("ok", offer(code));
            // The gift created with an empty image is refused for the self-service shop.
            Assert.Equal("01|没有为 茶叶" + u + " 上传图片，不能添加到自助兑换平台!", offer(Code("62")));
            Assert.Equal("01|必须指定礼品!", offer(""));

            // 会员在自助平台下单（积分抵扣），商家确认、发货，会员收货后不能再取消
            string id = NewMember(out card, out mobile);
            // 500 points are donated first so the member can cover the order of 2 × 50 = 100
            // points.
            Assert.StartsWith("ok|", Act("sale/point_donate.aspx?act=add", new Dictionary<string, string> {
                { "hfCardNo", card }, { "hfMemberID", id }, { "hfMemberName", "会员" + u }, { "hfMobileNo", mobile }, { "txtRemark", "" }, { "txtDonatePoints", "500" } }));
            // A separate SiteClient keeps the member's session apart from site.
            var member = new SiteClient();
            string login = "/modules/mycenter/login.aspx";
            // The login page is fetched first so PostBack can send its form back with the filled
            // fields.
            member.PostBack(login, member.Get(login), new Dictionary<string, string> { { "txtMobileNo", mobile }, { "txtPassword", mobile.Substring(5) }, { "btnSubmit", "登录" } });
            string order = member.Post("/modules/mycenter/giftshop/settle.aspx?act=save", new Dictionary<string, string> {
                { "txtName", "收货人" }, { "txtMobileNo", mobile }, { "txtPhone", "" }, { "province1", "32|江苏" }, { "city1", "3201|南京" }, { "zone1", "" },
                { "txtAddress", "中山路1号" }, { "hfItemPic", "" }, { "hfItemType", "2" }, { "hfItemCategory", "" }, { "hfItemName", "毛巾" + u }, { "hfItemCode", code },
                { "hfUnit", "个" }, { "hfPrice", "50" }, { "txtQuantity", "2" }, { "hfAmount", "100" }, { "hfTotalAmount", "100" } });
            // The reply is "ok|" followed by the order key; Substring(3) strips that prefix below.
            Assert.StartsWith("ok|", order);
            // One key dictionary is reused for every status action; express company and reason
            // stay empty.
            var key = new Dictionary<string, string> { { "hfKey", order.Substring(3) }, { "expressCompanyCode", "" }, { "trackingNo", "SF" + u }, { "reason", "" } };
            Assert.Contains("会员" + u, Callback("giftshop/order_editlist.aspx", "PageTo||1"));
            string view = site.Get(M + "giftshop/order_view.aspx?RID=" + order.Substring(3));
            // The order view shows unit 个, unit price 50.00 and quantity 2.00.
            Assert.Contains("<td>" + code + "</td><td>毛巾" + u + "</td><td>个</td><td>50.00</td><td>2.00</td>", view);
            // The shipping company option with this value appears exactly once in the view.
            Assert.Single(Regex.Matches(view, "<option value=\"1001\">顺丰速运</option>"));
            // Confirm, ship and take must succeed in this order before the cancel attempt.
            Assert.Equal("ok", Act("giftshop/order_view.aspx?act=orderConfirm", key));
            Assert.Equal("ok", Act("giftshop/order_view.aspx?act=orderShip", key));
            Assert.Equal("ok", Act("giftshop/order_view.aspx?act=orderTake", key));
            // Once the order is received, cancel is refused with a bare message and no "01|"
            // prefix.
            Assert.Equal("顾客“已收货”的订单，不允许再取消！", Act("giftshop/order_view.aspx?act=orderCancel", key));
            // The order statistics count the 2 items ordered.
            Assert.Contains("<td>" + code + "</td><td>毛巾" + u + "</td><td>个</td><td>2.00</td>", Callback("giftshop/gift_orderstat_list.aspx", "PageTo||1"));
        }

        [Fact]
        public void GiftShop_ListRowCarriesTheShopGiftsKeyAndPoints()
        {
            string code = Code("63");
            // A gift without an image is created alongside, but only the pictured one is offered.
            Assert.Equal("ok", NewGift(Code("64"), "围巾" + u, ""));
            Assert.Equal("ok", NewGift(code, "手套" + u, "/upload/glove.jpg"));
            Assert.Equal("ok", Act("giftshop/gift_edit.aspx?act=add", new Dictionary<string, string> {
                { "hfKey", "" }, { "txtItemName_hiddenValue", code }, { "txtCostPoints", "25" }, { "txtStockCount", "3" }, { "rblIsReleased", "1" } }));
            // 行显示商城的分值（字典为 100），复选框与修改链接带商城礼品的键
            Match row = Regex.Match(Callback("giftshop/gift_editlist.aspx?searchfield=2&keywords=" + code, "PageTo||1"),
                "value=\"(\\d+)\" /></td><td>" + code + "</td><td>手套" + u + "</td><td>25</td>.*?gift_edit.aspx\\?RID=(\\d+)\"");
            Assert.True(row.Success);
            // Both numbers are equal, so the checkbox and the edit link carry the same key.
            Assert.Equal(row.Groups[1].Value, row.Groups[2].Value);
            // Opening the edit page with that key shows the gift's code, tying the key to this
            // shop gift.
            Assert.Contains("value=\"" + code + "\"", site.Get(M + "giftshop/gift_edit.aspx?RID=" + row.Groups[1].Value));
        }

        /// <summary>
        /// Two exchange orders take points. Cancelling one returns its points and queues an SMS
        /// notice.
        /// </summary>
        [Fact]
        public void GiftExchangeOrders_CancelReturnsThePointsAndQueuesTheNotice()
        {
            string card, mobile, code = Code("71");
            string id = NewMember(out card, out mobile);
            var member = new Dictionary<string, string> { { "hfCardNo", card }, { "hfMemberID", id }, { "hfMemberName", "会员" + u }, { "hfMobileNo", mobile }, { "txtRemark", "" } };
            // 300 points are donated; each exchange below costs 1 × 100 points.
            member["txtDonatePoints"] = "300";
            Assert.StartsWith("ok|", Act("sale/point_donate.aspx?act=add", member));
            Assert.Equal("ok", NewGift(code, "雨伞" + u, ""));
            var exchange = new Dictionary<string, string>(member) {
                { "hfItemCode", code }, { "hfItemName", "雨伞" + u }, { "hfItemType", "2" }, { "hfUnit", "个" }, { "txtPrice", "100" },
                { "txtQuantity", "1" }, { "hfAmount", "100" }, { "hfTotalAmount", "100" } };
            // The first exchange's number is taken after "ok|"; the second post at the next line
            // spends another 100, leaving 100 points.
            string bizNo = Act("sale/gift_exchange.aspx?act=add", exchange).Substring(3);
            Assert.StartsWith("ok|", Act("sale/gift_exchange.aspx?act=add", exchange));

            // 兑换单列表的行：单号链到其主单的明细（masterid）
            string list = Callback("sale/gift_exchange_editlist.aspx?issearch=1&searchfield=6&keywords=" + bizNo, "PageTo||1");
            // Reads the master id from the link whose text is the exchange number.
            string master = Regex.Match(list, "masterid=(\\d+)\">" + bizNo + "<").Groups[1].Value;
            // The same id listed twice is still refused, so the page counts selected entries, not
            // distinct ones.
            Assert.Equal("0|0|每次只能选中一项进行处理！", Callback("sale/gift_exchange_editlist.aspx", "CX|" + master + "," + master + "$误操作|1"));
            string html = site.Get(M + "sale/gift_exchange_editlist.aspx");
            // Sent through PostBack with __CALLBACKID and __CALLBACKPARAM so that ckbNotify goes
            // along with the cancel callback.
            string cx = site.PostBack(M + "sale/gift_exchange_editlist.aspx", html, new Dictionary<string, string> {
                { "__CALLBACKID", "__Page" }, { "__CALLBACKPARAM", "CX|" + master + "$误操作|1" }, { "ckbNotify", "on" } });
            // The success reply has more text after the message, so only its start is checked.
            Assert.StartsWith("0|1|撤单成功！|", cx);
            // A second cancel of the same master is refused.
            Assert.Equal("0|0|撤单失败：该单据已撤单或为撤单单据，不能再次撤单！", Callback("sale/gift_exchange_editlist.aspx", "CX|" + master + "$误操作|1"));
            // 300 − 100 − 100 + 100 returned by the cancel = 200.
            Assert.Equal("200", Convert.ToString(Sql("SELECT Account_Points FROM va_Member_BasicInfo WHERE MemberID=@m", "@m", id)));
            // Reads the SMS queued for this member's mobile with Send_Reason '7'.
            string notice = Convert.ToString(Sql("SELECT M.SMS_Content FROM va_SMS_Send_Master M INNER JOIN va_SMS_Send_Items I ON I.MasterID=M.RID WHERE I.MobileNo=@m AND M.Send_Reason='7'", "@m", mobile));
            // The notice lists the returned item as a negative quantity, −1.00.
            Assert.Contains("雨伞" + u + "(-1.00)个", notice);
            Assert.Contains("当前剩余积分为：200分", notice);
        }

        /// <summary>
        /// Creates, enables and configures a discount strategy, checks that it is offered, and uses
        /// it on a cash bill and a debt bill.
        /// </summary>
        [Fact]
        public void ConsumeStrategy_DiscountIsOfferedAndTheBillCarriesIt()
        {
            string card, mobile;
            string id = NewMember(out card, out mobile);
            // The reply is "ok|" followed by the new strategy code.
            string code = Act("sale/salestrategy_edit.aspx?act=add", new Dictionary<string, string> {
                { "ckbMemberLevel", "01" }, { "ddlBizType", "2" }, { "ddlLimitCustomerType", "3" }, { "hfKey", "" }, { "hfShopCode", "001" },
                { "txtBeginDate", "2026-01-01" }, { "txtEndDate", "2099-12-31" }, { "txtStrategyDesc", "" }, { "txtStrategyName", "满减" + u } }).Substring(3);
            // The strategy must be enabled before it is offered to consumes.
            Assert.StartsWith("0|操作完毕！共选中 1 条记录，更新成功 1 条", Callback("sale/salestrategy_editlist.aspx?range=1", "Enable|" + code + "$|1"));
            // txtChargeAmount and txtDiscountAmount are comma lists paired by position.
            Func<string, string, string, string> rule = (enable, charges, amounts) => Act("sale/salestrategy_config_setdiscountamountrule.aspx?act=update",
                new Dictionary<string, string> { { "hfKey", code }, { "rbnEnableRule", enable }, { "txtChargeAmount", charges }, { "txtDiscountAmount", amounts } });
            // An empty enable flag is refused even though the amounts are valid.
            Assert.Equal("必须明确指定是否启用规则！", rule("", "100", "10"));
            // Two tiers: from 100 the discount is 10, and from 200 it is 30.
            Assert.Equal("ok", rule("1", "100,200", "10,30"));
            Assert.Contains("value=\"1\" checked=\"checked\"", site.Get(M + "sale/salestrategy_config_setdiscountamountrule.aspx?strategycode=" + code));

            Func<string, string> apply = amount => site.Get(M + "consume/apply_consume_salestategy.aspx?customerType=2&memberID=" + id + "&consumeAmount=" + amount);
            // 150 reaches only the 100 tier, so the discount is 10.00.
            Assert.Equal("{\"strategyCode\":\"" + code + "\",\"strategyName\":\"满减" + u + "\",\"discountAmount\":\"10.00\"}", apply("150"));
            // 250 reaches the 200 tier, so the discount is 30.00.
            Assert.Contains("\"discountAmount\":\"30.00\"", apply("250"));
            // A non-numeric amount gives the bare reply "error".
            Assert.Equal("error", apply("x"));

            // The bill totals 150 and pays 140, which is 150 minus the 10 discount from the
            // strategy. Pay type 3 appears as 现金 in the charge book.
            var bill = new Dictionary<string, string> {
                { "hfMemberName", "会员" + u }, { "hfMemberID", id }, { "hfCardNo", card }, { "hfMobileNo", mobile }, { "hfTotalAmount", "150.00" }, { "hfTotalCharges", "150.00" },
                { "hfPayAmount", "140.00" }, { "txtRemark", "" }, { "hfStrategyCode", code }, { "txtDebtCustomerName", "" }, { "txtDebtMobileNo", "" }, { "hfVoucherNo", "" },
                { "hfVoucherFaceValue", "0" }, { "ddlPayTypes", "3" }, { "hfItemType", "1" }, { "hfItemCategory", "01" }, { "hfItemName", "洗车" }, { "hfItemCode", "X01" },
                { "hfUnit", "次" }, { "hfPrice", "150.00" }, { "txtFinalPrice", "150.00" }, { "txtQuantity", "1" }, { "hfAmount", "150.00" }, { "txtWaiterName", "" }, { "hfWaiterCode", "" } };
            // The bill number is the reply after "ok|".
            string bizNo = Act("consume/charge_v2.aspx?act=add&sk=0&zl=0", bill).Substring(3);
            // The charge book row shows total, discount, paid amount, pay type and the strategy
            // note in that order.
            Assert.Matches("<td>" + bizNo + "</td>.*<td>150.00</td><td>10.00</td><td>140.00</td><td>现金</td>" + Regex.Escape("<td>应用了营销策略（策略代码：" + code + ")</td>"),
                Callback("query/chargebook_list.aspx?issearch=1&searchfield=4&keywords=" + bizNo, "PageTo||1"));

            // 挂账（欠费记账）付款的消费记入挂账单，结账一次
            bill["ddlPayTypes"] = "98";
            bill["txtDebtCustomerName"] = "挂账人" + u;
            bill["txtDebtMobileNo"] = mobile;
            bizNo = Act("consume/charge_v2.aspx?act=add&sk=0&zl=0", bill).Substring(3);
            string debts = Callback("customer/debt_editlist.aspx?issearch=1&searchfield=3&keywords=" + bizNo, "PageTo||1");
            // Takes the debt row's key from the checkbox next to this bill number.
            string debt = Regex.Match(debts, "value=\"(\\d+)\" /></td><td>" + bizNo + "</td><td>挂账人" + u + "</td>").Groups[1].Value;
            // JZ settles the selected debt.
            Assert.Equal("0|1|结账成功！", Callback("customer/debt_editlist.aspx", "JZ|" + debt + "$|1"));
            // Listing the id twice is refused by the one-item rule.
            Assert.Equal("0|0|每次只能选中一项进行处理！", Callback("customer/debt_editlist.aspx", "JZ|" + debt + "," + debt + "$|1"));
            // isrepaied=1 lists settled debts; the debt amount is the 140.00 that was paid.
            Assert.Contains("<td>挂账人" + u + "</td><td>" + mobile + "</td><td>140.00</td>", Callback("customer/debt_editlist.aspx?issearch=1&isrepaied=1&searchfield=3&keywords=" + bizNo, "PageTo||1"));

            // 规则已无一行时停用（视图不发金额字段）
            Assert.Equal("ok", Act("sale/salestrategy_config_setdiscountamountrule.aspx?act=update", new Dictionary<string, string> { { "hfKey", code }, { "rbnEnableRule", "0" } }));
        }

        /// <summary>
        /// The charge book opens on today's bills with no filter, and its search honours the date
        /// and shop parameters.
        /// </summary>
        [Fact]
        public void Queries_OpenOnTheDaysBillsOfTheShopAndFilterByDateAndShop()
        {
            string card, mobile;
            string id = NewMember(out card, out mobile);
            // Consume's reply starts with "ok|", which Substring(3) removes to leave the bill
            // number.
            string bizNo = Consume(id, card, mobile, 30m, 1, "3").Substring(3);
            Assert.Contains("<td>" + bizNo + "</td>", Callback("query/chargebook_list.aspx", "PageTo||1"));
            Func<string, string> search = filter => Callback("query/chargebook_list.aspx?issearch=1&searchfield=4&keywords=" + bizNo + filter, "PageTo||1");
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            // Today as both begin and end date, with shop 001, finds the bill.
            Assert.Contains("<td>" + bizNo + "</td>", search("&shopCode=001&begindate=" + today + "&enddate=" + today));
            // With shop 002 the search still returns this bill.
            Assert.Contains("<td>" + bizNo + "</td>", search("&shopCode=002"));
            // Tomorrow as begin date excludes today's bill.
            Assert.DoesNotContain(bizNo, search("&begindate=" + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd")));
        }

        [Fact]
        public void ChargeTrendByMonth_ListsEveryMonthOfTheRange_AnEmptyBeginDateTakesTheDefault()
        {
            string page = M + "leaderquery/sale_analysis_chongzhiqushi_bymonth.aspx?issearch=1";
            // A range over three months lists rows 01, 02 and 03 in that order; (?s) lets .* cross
            // line breaks.
            Assert.Matches("(?s)<tr><td>01</td>.*<tr><td>02</td>.*<tr><td>03</td>", site.Get(page + "&begindate=2025-01-20&enddate=2025-03-10"));
            // With an empty begin date the default range still contains the current month's row.
            Assert.Contains("<tr><td>" + DateTime.Today.ToString("MM") + "</td>", site.Get(page + "&begindate=&enddate=" + DateTime.Today.ToString("yyyy-MM-dd")));
        }

        [Fact]
        public void Announcements_InternalNoticeIsReadAndActivitiesNeedContent()
        {
            // Posts to corporateaffairs or activity; only the folder differs and the form fields
            // are the same.
            Func<string, string, string, string> add = (folder, title, content) => Act(folder + "/announcement_edit.aspx?act=add", new Dictionary<string, string> {
                { "hfKey", "" }, { "txtTitle", title }, { "txtContent", content }, { "ckbHighlight", "" }, { "ckbSetTop", "" }, { "rblStatus", "1" } });
            Assert.Equal("ok", add("corporateaffairs", "盘点" + u, "明天盘点库存"));
            // An empty title is refused with code 01.
            Assert.Equal("01|[公告标题]该项不能为空!", add("corporateaffairs", "", "x"));
            // Finds the new notice's RID from the checkbox in its row.
            string rid = Regex.Match(Callback("corporateaffairs/announcement_editlist.aspx", "PageTo||1"), "value=\"(\\d+)\" /></td><td>盘点" + u + "</td>").Groups[1].Value;
            // The notice must be released before it shows in the reading list.
            Assert.StartsWith("0|操作完毕！共选中 1 条记录，更新成功 1 条", Callback("corporateaffairs/announcement_editlist.aspx", "Release|" + rid + "$|1"));
            Assert.Contains("盘点" + u, Callback("corporateaffairs/announcement_list.aspx", "PageTo||1"));
            Assert.Contains("明天盘点库存", site.Get(M + "corporateaffairs/announcement_view.aspx?RID=" + rid));
            // Opening the view on the line above records the reader, who then appears in the
            // reader list.
            Assert.Contains("<td>系统管理员</td>", Callback("corporateaffairs/announcement_reader_list.aspx?rid=" + rid, "PageTo||1"));
            // The new-announcements JSON begins with its totalCount field.
            Assert.StartsWith("{\"totalCount\":", site.Get(M + "corporateaffairs/get_new_announcements_json.aspx"));

            Assert.Equal("ok", add("activity", "会员日" + u, "全场九折"));
            // Activity notices need content, while the corporate notice above accepted a
            // one-letter content.
            Assert.Equal("01|[公告内容]该项不能为空!", add("activity", "店庆" + u, ""));
            Assert.Contains("会员日" + u, Callback("activity/announcement_editlist.aspx", "PageTo||1"));
        }

        [Fact]
        public void VoucherDonate_GivesAVoucherOnceAndTheLookupShowsItsTerm()
        {
            string card, mobile;
            string id = NewMember(out card, out mobile);
            // Creates one voucher with a fixed validity term.
            Assert.Equal("ok", Act("voucher/voucher_create_release.aspx?act=add", new Dictionary<string, string> {
                { "txtVoucherName", "赠券" + u }, { "txtFaceValue", "10" }, { "txtLimitMinConsumeAmountPerBill", "0" }, { "txtReleaseQuantity", "1" },
                { "rbnYxqOptions", "2" }, { "txtTakeEffectDate", "2026-01-01" }, { "txtExpireDate", "2099-12-31" } }));
            // Reads the voucher code from its row in the voucher list.
            string code = Regex.Match(Callback("voucher/voucher_editlist.aspx", "PageTo||1"), "<tr><td>(\\d+)</td><td>赠券" + u + "</td>").Groups[1].Value;
            // Instance numbers begin with the voucher code followed by digits.
            string no = Regex.Match(Callback("voucher/voucher_instances.aspx?vouchercode=" + code, "PageTo||1"), "<tr><td>(" + code + "\\d+)</td>").Groups[1].Value;
            var donate = new Dictionary<string, string> { { "ddlDonateType", "1" }, { "txtBizNo", "" }, { "hfVoucherNo", no }, { "hfMemberID", id }, { "hfCardNo", card },
                { "hfMobileNo", mobile }, { "hfMemberName", "会员" + u }, { "ckbIsFreeCustomer", "" }, { "txtRemark", "" } };
            Assert.StartsWith("ok|", Act("sale/voucher_donate.aspx?act=add", donate));
            // Giving the same voucher again is refused.
            Assert.Equal("01|该代金券已经赠送给其他人了！", Act("sale/voucher_donate.aspx?act=add", donate));
            Assert.Contains(no, Callback("sale/voucher_donate_editlist.aspx", "PageTo||1"));
            string info = site.Get(M + "datasrc/get_membervoucherinfo_json.aspx?memberid=" + id + "&voucherno=" + no);
            // The lookup JSON shows the term dates with a 00:00 time.
            Assert.Contains("\"Voucher_TakeEffect_Date\":\"2026-01-01 00:00\"", info);
            Assert.Contains("\"Voucher_Expire_Date\":\"2099-12-31 00:00\"", info);
        }

        [Fact]
        public void Lookups_FindMembersGiftsCodesAndEmployees()
        {
            string card, mobile, code = Code("91");
            NewMember(out card, out mobile);
            Assert.Equal("ok", NewGift(code, "雨伞" + u, ""));
            // The input code is derived from the gift name.
            Assert.Equal("YS", site.Get(M + "smartdropdownlist_datasrc/get_inputcode.aspx?keywords=" + Uri.EscapeDataString("雨伞")));
            // A hit starts with "1|"; a miss starts with "0|", as the next gift query shows.
            Assert.Matches("^1\\|.*" + card, site.Get(M + "smartdropdownlist_datasrc/get_members.aspx?keywords=" + card));
            Assert.Matches("^1\\|.*雨伞" + u, site.Get(M + "smartdropdownlist_datasrc/get_gifts.aspx?keywords=" + code));
            Assert.Matches("^0\\|", site.Get(M + "smartdropdownlist_datasrc/get_gifts.aspx?keywords=nothing" + u));
            Assert.Contains(mobile, site.Get(M + "datasrc/get_memberinfo.aspx?key=" + card + "&keytype=cardno"));
            // An unsupported keytype gives the bare reply "error".
            Assert.Equal("error", site.Get(M + "datasrc/get_memberinfo.aspx?key=x&keytype=email"));
            Assert.Contains("<td>技师小王</td>", Callback("datasrc/get_employee_list.aspx", "PageTo||1"));
        }

        [Fact]
        public void DonatedItems_AreConsumedByCountAndListedAsPointConsumes()
        {
            string card, mobile;
            string id = NewMember(out card, out mobile);
            var member = new Dictionary<string, string> { { "hfCardNo", card }, { "hfMemberID", id }, { "hfMemberName", "会员" + u }, { "hfMobileNo", mobile }, { "txtRemark", "" } };
            var item = new Dictionary<string, string>(member) { { "hfItemType", "1" }, { "hfItemName", "洗车" }, { "hfItemCode", "X01" }, { "hfUnit", "次" } };
            // Donates 5 car washes to the member.
            Assert.StartsWith("ok|", Act("goods/chargeitem_donate.aspx?act=add", new Dictionary<string, string>(item) {
                { "ddlDonateType", "1" }, { "txtBizNo", "" }, { "hfItemCategory", "01" }, { "hfPrice", "30" }, { "txtQuantity", "5" }, { "hfAmount", "150" } }));
            member["txtDonatePoints"] = "300";
            Assert.StartsWith("ok|", Act("sale/point_donate.aspx?act=add", member));

            // Uses q washes. hfTotalAmount stays at 60 whatever q is, since only the count matters
            // here.
            Func<string, string> use = q => Act("consume/normalpoint_charge.aspx?act=add", new Dictionary<string, string>(item) {
                { "hfTotalAmount", "60" }, { "txtPrice", "30" }, { "txtQuantity", q }, { "hfAmount", "60" }, { "txtWaiterName", "" }, { "hfWaiterCode", "" } });
            string bizNo = use("2");
            Assert.StartsWith("ok|", bizNo);
            // 5 donated − 2 used = 3 left, so 9 is refused with both numbers in the message.
            Assert.Equal("[洗车]划次数量（9.00）不能大于该会员剩余可消费数量（3.00）！", use("9"));
            // The use is listed as a point consume and in the member's point card book, but not in
            // the ordinary charge book.
            Assert.Contains(bizNo.Substring(3), Callback("consume/normalpoint_chargebook_editlist.aspx", "PageTo||1"));
            Assert.Contains(bizNo.Substring(3), Callback("member/memberinfo/member_pointcard_chargebook_list.aspx?memberid=" + id, "PageTo||1"));
            Assert.DoesNotContain(bizNo.Substring(3), Callback("consume/chargebook_editlist.aspx", "PageTo||1"));
        }
    }
}
