/*
 * Runs the 023 goods, gift, voucher, appointment, activity and notice jobs end to end over HTTP.
 * Forms are posted to the "?act=" handlers, lists are read through page callbacks, and results are
 * checked both in the replies and directly in the database. Each test starts from data it creates
 * under its own clock-based suffix u, plus members and items the seed scripts provide. Stock
 * figures are traced through each test from its in-bill counts. Bill and counting numbers come
 * from the "ok|" replies and feed the later views, lists and queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using PRINENOR.Utils;
using Xunit;
using DBConfig = PRINENOR.BizComponents.Member.Core.Config.DBConfig;

namespace PRINENOR.Tests
{
    /// <summary>
    /// 023's goods and gift jobs over HTTP: the dictionaries, the in/out bills and what
    /// they do to stock, the bill views, and a gift counting bill sent back a step, against the running site; and as its
    /// views lead a person: a counting bill's view at each step, where the notices land, the leader query navs, the
    /// birthday preview.
    /// </summary>
    public class MembershopStockJobTests
    {
        private const string M = "/modules/membershop";
        private readonly SiteClient site = new SiteClient();
        /// <summary>
        /// Eight-digit suffix from the clock's ticks, e.g. ticks ending in ...0004521 give
        /// "00004521". It is appended to every name and code a test creates, so rows from earlier
        /// runs do not match the queries.
        /// </summary>
        private readonly string u = (DateTime.Now.Ticks % 100000000).ToString("D8");

        public MembershopStockJobTests()
        {
            // Each test instance signs in afresh. A failed sign-in stops the test before any form
            // is sent.
            WebContext.Use();
            Assert.True(site.SignIn());
        }

        /// <summary>
        /// Runs one SQL statement on the member database and returns the first column of the first
        /// row. The tests also use it for UPDATE statements and ignore the result.
        /// </summary>
        private static object Scalar(string sql)
        {
            return SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, sql);
        }

        /// <summary>
        /// Loads the page first so the postback carries that page's form state, then sends an
        /// ASP.NET page callback with the given argument. The reply is cut after its first '|'. For
        /// example "0|&lt;table&gt;…" yields "&lt;table&gt;…", and a reply without '|' is returned
        /// whole, since IndexOf gives -1.
        /// </summary>
        private string Callback(string page, string arg)
        {
            string html = site.Get(page);
            string reply = site.PostBack(page, html, new Dictionary<string, string> { { "__CALLBACKID", "__Page" }, { "__CALLBACKPARAM", arg } });
            return reply.Substring(reply.IndexOf('|') + 1);
        }

        /// <summary>
        /// Posts the form to the page's handler named by act, e.g.
        /// "/goods/chargeitem_in.aspx?act=add". The reply is trimmed so equality checks against
        /// "ok" are not broken by surrounding whitespace.
        /// </summary>
        private string Save(string page, string act, Dictionary<string, string> form)
        {
            return site.Post(M + page + "?act=" + act, form).Trim();
        }

        /// <summary>A bill's form: lines of (name, code, price, quantity), the item fields as the bill pages send them.</summary>
        private static Dictionary<string, string> Bill(string kind, string classCode, string who, string type, string category, params string[][] lines)
        {
            // col(i) joins field i of every line with commas, e.g. for lines a = {name, code, "5",
            // "10"} and b = {…, "2", "20"}, col(2) gives "5,2".
            Func<int, string> col = i => string.Join(",", lines.Select(l => l[i]));
            // Every per-line field is a comma list with one entry per line, empty entries included
            // (two lines give "," for the spec fields). The class text is always "其它" and only its
            // hidden code varies. An empty code is what the tests use to draw the "不能为空" refusal.
            // The trading object is a typed name with an empty hidden value. Amounts are price ×
            // quantity per line: a and b above give hfAmount "50,40" and hfTotalAmount "90".
            var f = new Dictionary<string, string> {
                { "txt" + kind + "Class", "其它" }, { "txt" + kind + "Class_hiddenValue", classCode }, { "txtTradingObject", who },
                { "txtTradingObject_hiddenValue", "" }, { "txtRemark", "" }, { "hfTradingObjectType", "1" },
                { "hfItemType", string.Join(",", lines.Select(l => type)) }, { "hfItemCategory", string.Join(",", lines.Select(l => category)) },
                { "hfItemName", col(0) }, { "hfItemCode", col(1) }, { "hfItemSpecCode", string.Join(",", lines.Select(l => "")) },
                { "hfItemSpecValue", string.Join(",", lines.Select(l => "")) }, { "hfUnit", string.Join(",", lines.Select(l => "个")) },
                { "txtPrice", col(2) }, { "txtQuantity", col(3) },
                { "hfAmount", string.Join(",", lines.Select(l => (decimal.Parse(l[2]) * decimal.Parse(l[3])).ToString())) },
                { "hfTotalAmount", lines.Sum(l => decimal.Parse(l[2]) * decimal.Parse(l[3])).ToString() } };
            return f;
        }

        private Dictionary<string, string> Item(string code, string name, string category)
        {
            // The item dictionary's form for one item of shop "000", with price 12 and purchase
            // price 5. The category is passed in whole, and the tests send it as the category code
            // followed by "|2".
            return new Dictionary<string, string> {
                { "hfShopCode", "000" }, { "txtItemCode", code }, { "txtItemName", name }, { "txtInputCode", "x" }, { "txtItemImage", "" },
                { "txtUnit", "个" }, { "ddlCategory", category }, { "txtPrice", "12" }, { "txtPurchasePrice", "5" }, { "ddlCommisionType", "0" },
                { "txtCommisionXS", "0" }, { "ddlStockManage", "1" }, { "txtMinLevelNumber", "0" }, { "ddlIsDeviceIDEnabled", "0" },
                { "ddlIsSupportSaleActivity", "1" }, { "ddlIsSupportAppointment", "0" }, { "txtMemberDiscount", "1" }, { "txtMemberPrice", "12" },
                { "ddlIsReleasedToPortal", "0" }, { "txtRemark", "" }, { "txtContent", "" } };
        }

        [Fact]
        public void Goods_ItemsOnLeafCategories_InAndOutBillsMoveStock_ListsAndViewsShowThem()
        {
            // Builds a two-level category tree. Each category's code is read back from the table
            // by its unique name, because the add replies only "ok".
            Assert.Equal("ok", Save("/basic/chargeitem_category_edit.aspx", "add", new Dictionary<string, string> { { "txtCategoryCode", "" }, { "txtCategoryName", "日用" + u }, { "ddlItemType", "2" } }));
            string parent = Scalar("SELECT Category_Code FROM va_ChargeItemCategories WHERE Category_Name='日用" + u + "'").ToString();
            Assert.Equal("ok", Save("/basic/chargeitem_subcategory_edit.aspx", "add", new Dictionary<string, string> { { "hfParentCode", parent }, { "txtCategoryName", "牙具" + u } }));
            string leaf = Scalar("SELECT Category_Code FROM va_ChargeItemCategories WHERE Category_Name='牙具" + u + "'").ToString();

            // a category with a subcategory takes no items; its leaf does
            Assert.Contains("必须是末级分类", Save("/goods/chargeitem_edit.aspx", "add", Item("A" + u, "牙膏" + u, parent + "|2")));
            // The same item code that was refused under the parent is accepted under the leaf. So
            // the refusal was about the category, not the code.
            Assert.Equal("ok", Save("/goods/chargeitem_edit.aspx", "add", Item("A" + u, "牙膏" + u, leaf + "|2")));
            Assert.Equal("ok", Save("/goods/chargeitem_edit.aspx", "add", Item("B" + u, "牙刷" + u, leaf + "|2")));
            Assert.Contains("牙刷" + u, Callback(M + "/goods/chargeitem_editlist.aspx?keywords=" + u + "&searchfield=2", "PageTo|$|1"));
            // B's RID is used for the list's Disable and Enable commands. A callback argument is
            // laid out as command|key$value|1.
            string rid = Convert.ToString(Scalar("SELECT RID FROM va_ChargeItems WHERE Item_Code='B" + u + "'"));   // a global item: not on this shop's list
            // With range=1 the list refuses to disable an item that is not on it, and names that
            // as the reason.
            Assert.Contains("不属于当前列表", Callback(M + "/goods/chargeitem_editlist.aspx?range=1", "Disable|" + rid + "$|1"));
            Assert.Contains("更新成功 1 条", Callback(M + "/goods/chargeitem_editlist.aspx", "Enable|" + rid + "$|1"));

            string[] a = { "牙膏" + u, "A" + u, "5", "10" }, b = { "牙刷" + u, "B" + u, "2", "20" };
            // The bill is refused while its class code is empty, so no stock has moved before the
            // accepted in-bill below.
            Assert.Contains("不能为空", Save("/goods/chargeitem_in.aspx", "add", Bill("In", "", "张三", "2", leaf, a)));
            // One in-bill with two lines: A 10 at 5 and B 20 at 2.
            string inReply = Save("/goods/chargeitem_in.aspx", "add", Bill("In", "99", "张三", "2", leaf, a, b));
            Assert.StartsWith("ok|", inReply);
            string outReply = Save("/goods/chargeitem_out.aspx", "add", Bill("Out", "99", "李四", "2", leaf, new[] { a[0], a[1], "12", "3" }));
            Assert.StartsWith("ok|", outReply);
            // A: 10 in, minus 3 on the out-bill, gives 7. B is untouched by the out-bill and stays
            // at 20.
            Assert.Equal(7m, Convert.ToDecimal(Scalar("SELECT SUM(Stock_Count) FROM va_ChargeItem_Stock WHERE Item_Code='A" + u + "'")));
            Assert.Equal(20m, Convert.ToDecimal(Scalar("SELECT SUM(Stock_Count) FROM va_ChargeItem_Stock WHERE Item_Code='B" + u + "'")));

            // a product given to a member goes out of stock into the donation list; it needs an expiry date
            var give = new Dictionary<string, string> { { "hfMemberName", "李四" }, { "hfMemberID", "0070000002" }, { "hfCardNo", "C0070002" },
                { "hfMobileNo", "13800070002" }, { "ddlDonateType", "1" }, { "txtBizNo", "" }, { "txtRemark", "" }, { "hfItemType", "2" }, { "hfItemCategory", leaf },
                { "hfItemCode", "A" + u }, { "hfItemName", "牙膏" + u }, { "hfItemSpecCode", "" }, { "hfItemSpecValue", "" }, { "hfItemDeviceIDs", "" },
                { "hfUnit", "个" }, { "hfPrice", "12" }, { "txtQuantity", "1" }, { "hfAmount", "12" }, { "txtExpireDate", "" } };
            // The first try has an empty expiry date and must be refused. Only after the date is
            // set six months ahead is the gift accepted.
            Assert.Contains("过期时间", Save("/goods/chargeitem_donate.aspx", "add", give));
            give["txtExpireDate"] = DateTime.Today.AddMonths(6).ToString("yyyy-MM-dd");
            Assert.StartsWith("ok|", Save("/goods/chargeitem_donate.aspx", "add", give));
            // The accepted gift of one takes A from 7 to 6.
            Assert.Equal(6m, Convert.ToDecimal(Scalar("SELECT SUM(Stock_Count) FROM va_ChargeItem_Stock WHERE Item_Code='A" + u + "'")));
            Assert.Contains("牙膏" + u, Callback(M + "/goods/chargeitem_donate_editlist.aspx", "PageTo|$|1"));
            // the given product consumed at 积分消费 (charge_by_point): one of its count used, the bill in 积分消费单据
            var use = new Dictionary<string, string> { { "hfMemberName", "李四" }, { "hfMemberID", "0070000002" }, { "hfCardNo", "C0070002" },
                { "hfMobileNo", "13800070002" }, { "txtRemark", "" }, { "hfItemType", "2" }, { "hfItemCategory", leaf }, { "hfItemName", "牙膏" + u },
                { "hfItemCode", "A" + u }, { "hfUnit", "个" }, { "txtPrice", "0" }, { "txtQuantity", "1" }, { "hfAmount", "0" }, { "txtWaiterName", "" },
                { "hfWaiterCode", "" }, { "hfTotalAmount", "0" } };
            // The consumed line is the same item code the member was given, priced at 0. The
            // reply's bill number is checked in the point-consume bill list below.
            string used = Save("/consume/charge_by_point.aspx", "add", use);
            Assert.StartsWith("ok|", used);
            // Consumed_Quantity sums to 1 over the member's given items with this code, matching
            // the one unit used.
            Assert.Equal(1m, Convert.ToDecimal(Scalar("SELECT SUM(Consumed_Quantity) FROM va_Member_ChargeItems WHERE Item_Code='A" + u + "'")));
            Assert.Contains(used.Substring(3), Callback(M + "/consume/normalpoint_chargebook_editlist.aspx", "PageTo|$|1"));

            // The in-bill list, the stock list searched by the suffix, and both bill views are
            // each read from the reply numbers kept above.
            Assert.Contains("牙刷" + u, Callback(M + "/goods/chargeitem_in_editlist.aspx", "PageTo|$|1"));
            Assert.Contains("牙刷" + u, Callback(M + "/goods/chargeitem_stocklist.aspx?issearch=1&keywords=" + u + "&searchfield=2", "PageTo|$|1"));
            Assert.Contains("李四", site.Get(M + "/goods/chargeitem_outbill_view.aspx?billNo=" + outReply.Substring(3)));
            Assert.Contains("牙刷" + u, site.Get(M + "/goods/chargeitem_inbill_view.aspx?billNo=" + inReply.Substring(3)));

            // the leader queries sum the bills of the dates asked for
            Assert.Contains("牙刷" + u, Callback(M + "/leaderquery/chargeitem_stockinsum_list.aspx", "PageTo|$|1"));
            Assert.Contains("牙膏" + u, Callback(M + "/leaderquery/chargeitem_stockoutsum_byclass_list.aspx", "PageTo|$|1"));
            // The same in-sum report limited to two dates that exclude today must not show B,
            // whose in-bill was saved today.
            Assert.DoesNotContain("牙刷" + u, Callback(M + "/leaderquery/chargeitem_stockinsum_list.aspx?issearch=1&begindate=2020-01-01&enddate=2020-01-02", "PageTo|$|1"));
        }

        [Fact]
        public void Goods_ACountingBillIsFilledAndAdjustsTheStock_AnEmptyCountAndASecondAdjustRefused()
        {
            // Sets up its own parent and leaf category and item, apart from the other goods test,
            // so its stock sum starts from this in-bill's 6.
            Assert.Equal("ok", Save("/basic/chargeitem_category_edit.aspx", "add", new Dictionary<string, string> { { "txtCategoryCode", "" }, { "txtCategoryName", "盘点" + u }, { "ddlItemType", "2" } }));
            string parent = Scalar("SELECT Category_Code FROM va_ChargeItemCategories WHERE Category_Name='盘点" + u + "'").ToString();
            Assert.Equal("ok", Save("/basic/chargeitem_subcategory_edit.aspx", "add", new Dictionary<string, string> { { "hfParentCode", parent }, { "txtCategoryName", "香皂类" + u } }));
            string leaf = Scalar("SELECT Category_Code FROM va_ChargeItemCategories WHERE Category_Name='香皂类" + u + "'").ToString();
            Assert.Equal("ok", Save("/goods/chargeitem_edit.aspx", "add", Item("C" + u, "香皂" + u, leaf + "|2")));
            Assert.StartsWith("ok|", Save("/goods/chargeitem_in.aspx", "add", Bill("In", "99", "张三", "2", leaf, new[] { "香皂" + u, "C" + u, "3", "6" })));

            // Step 1 with an empty form creates the counting bill. Its reply after "ok|" is the
            // bill's RID, used by every later step.
            string bill = Save("/goods/chargeitem_stocktaking_step1.aspx", "add", new Dictionary<string, string>()).Substring(3);
            string take = M + "/goods/chargeitem_stocktaking_takeitem.aspx?rid=" + bill;
            // The take page is loaded first so the postback has its form state. This takes item C
            // into the counting bill.
            Assert.Equal("ok", site.PostBack(take + "&act=add", site.Get(take), new Dictionary<string, string> { { "hfStockBillID", bill }, { "rbnTakeOption", "1" }, { "hfKeyIDStorage", "C" + u } }).Trim());
            Assert.Equal("ok", Save("/goods/chargeitem_stocktaking_step2.aspx", "finish", new Dictionary<string, string> { { "hfStockBillID", bill } }));
            // The fill page is read once. The lambda below pulls the row's txtKeyID from its HTML,
            // so every save posts the same row key.
            string fill = site.Get(M + "/goods/chargeitem_stocktaking_fillresult.aspx?rid=" + bill);
            // Builds the save form for row 1 with the given real quantity.
            Func<string, Dictionary<string, string>> count = n => new Dictionary<string, string> { { "hfStockBillID", bill }, { "txtRowNo", "1" }, { "txtRealQuantity", n },
                { "txtKeyID", System.Text.RegularExpressions.Regex.Match(fill, "name=\"txtKeyID\" value=\"(\\d+)\"").Groups[1].Value } };
            // An empty quantity and a non-numeric one ("4x") are each refused with their own
            // message. finishfill with 4 then closes the filling.
            Assert.Contains("未填写实存数量", Save("/goods/chargeitem_stocktaking_fillresult.aspx", "save", count("")));
            Assert.Contains("实存数量格式不正确", Save("/goods/chargeitem_stocktaking_fillresult.aspx", "save", count("4x")));
            Assert.Equal("ok", Save("/goods/chargeitem_stocktaking_fillresult.aspx", "finishfill", count("4")));
            // Posts the adjust with adjustType "1" for this bill. The same lambda is sent twice to
            // show the second adjust is refused.
            Func<string> adjust = () => Save("/goods/chargeitem_stocktaking_result.aspx", "adjustStock", new Dictionary<string, string> { { "stockBillID", bill }, { "adjustType", "1" } });
            Assert.Equal("ok", adjust());
            Assert.Contains("不能重复校正", adjust());
            // The stock follows the counted quantity: 6 before the adjust, 4 after. The refused
            // second adjust leaves it at 4.
            Assert.Equal(4m, Convert.ToDecimal(Scalar("SELECT SUM(Stock_Count) FROM va_ChargeItem_Stock WHERE Item_Code='C" + u + "'")));
        }

        [Fact]
        public void Gifts_DictionaryInOutBillsStockExchange_CountingBillBackOneStep()
        {
            Assert.Equal("ok", Save("/gift/gift_category_edit.aspx", "add", new Dictionary<string, string> { { "txtCategoryName", "礼品" + u } }));
            string cat = Scalar("SELECT Category_Code FROM va_GiftCategories WHERE Category_Name='礼品" + u + "'").ToString();
            // Gift forms differ only by code and name: one gift of the new category costing 100
            // points, with automatic stock management set to "1".
            Func<string, string, Dictionary<string, string>> gift = (code, name) => new Dictionary<string, string> {
                { "hfShopCode", "000" }, { "rbnItemType", "2" }, { "txtItemCode", code }, { "txtItemName", name }, { "txtInputCode", "x" },
                { "txtUnit", "个" }, { "ddlCategory", cat }, { "txtRemark", "" }, { "txtCostPoints", "100" }, { "txtItemImage", "" },
                { "ddlAutoStockManage", "1" }, { "txtContent", "" } };
            Assert.Equal("ok", Save("/gift/gift_edit.aspx", "add", gift("G" + u, "水杯" + u)));
            Assert.Equal("ok", Save("/gift/gift_edit.aspx", "add", gift("H" + u, "雨伞" + u)));
            // A gift with an empty name is refused.
            Assert.Contains("不能为空", Save("/gift/gift_edit.aspx", "add", gift("I" + u, "")));

            // Lines as Bill expects them: G 10 at 30 and H 5 at 20.
            string[] g = { "水杯" + u, "G" + u, "30", "10" }, h = { "雨伞" + u, "H" + u, "20", "5" };
            Assert.Contains("不能为空", Save("/gift/gift_in.aspx", "add", Bill("In", "", "王五", "2", cat, g)));
            string inReply = Save("/gift/gift_in.aspx", "add", Bill("In", "99", "王五", "2", cat, g, h));
            Assert.StartsWith("ok|", inReply);
            Assert.StartsWith("ok|", Save("/gift/gift_out.aspx", "add", Bill("Out", "99", "王五", "2", cat, new[] { g[0], g[1], "30", "2" })));
            // G: 10 in, minus 2 out, gives 8.
            Assert.Equal(8m, Convert.ToDecimal(Scalar("SELECT SUM(Stock_Count) FROM va_Gift_Stock WHERE Item_Code='G" + u + "'")));
            // the out-bill list picked by its out class (出库类型) shows the bill's lines
            Assert.Contains("水杯" + u, Callback(M + "/gift/gift_out_editlist.aspx?issearch=1&classcode=99", "PageTo|$|1"));
            Assert.Contains("雨伞" + u, Callback(M + "/gift/gift_stocklist.aspx?issearch=1", "PageTo|$|1"));
            Assert.Contains("雨伞" + u, site.Get(M + "/gift/gift_inbill_view.aspx?billNo=" + inReply.Substring(3)));

            // exchange: points pay for gifts out of stock; without enough points it is refused
            string mid = "0070000002";   // a member db/z007_member.sql seeds
            // One H line whose price, amount and total all equal the given points, so the points
            // spent equal the value passed in.
            Func<string, Dictionary<string, string>> exchange = points => new Dictionary<string, string> {
                { "hfMemberName", "李四" }, { "hfMemberID", mid }, { "hfCardNo", "C0070002" }, { "hfMobileNo", "13800070002" }, { "hfTotalAmount", points },
                { "txtRemark", "" }, { "hfItemType", "2" }, { "hfItemName", "雨伞" + u }, { "hfItemCode", "H" + u }, { "hfUnit", "个" },
                { "txtPrice", points }, { "txtQuantity", "1" }, { "hfAmount", points } };
            // The member's balance before any change. Asking for one point more than it must be
            // refused.
            int before = Convert.ToInt32(Scalar("SELECT Account_Points FROM va_Member_BasicInfo WHERE MemberID='" + mid + "'"));
            Assert.Contains("积分不足", Save("/sale/gift_exchange.aspx", "add", exchange((before + 1).ToString())));
            // no gift picked: the view posts none of a row's fields
            Dictionary<string, string> none = exchange("0");
            // Removes every row field from a form that is otherwise valid, as the view posts it
            // with no gift picked.
            foreach (string f in new[] { "hfItemType", "hfItemName", "hfItemCode", "hfUnit", "txtPrice", "txtQuantity", "hfAmount" }) none.Remove(f);
            Assert.Contains("兑换礼品清单不能为空", Save("/sale/gift_exchange.aspx", "add", none));
            // Gives the member 150 points so that the exchange of 150 below can go through.
            Assert.StartsWith("ok|", Save("/sale/point_donate.aspx", "add", new Dictionary<string, string> {
                { "hfMemberID", mid }, { "hfCardNo", "C0070002" }, { "hfMobileNo", "13800070002" }, { "hfMemberName", "李四" }, { "txtDonatePoints", "150" }, { "txtRemark", "" } }));
            Assert.StartsWith("ok|", Save("/sale/gift_exchange.aspx", "add", exchange("150")));
            // Donating 150 and then spending 150 brings the balance back to before, and H's stock
            // goes from 5 to 4.
            Assert.Equal(before, Convert.ToInt32(Scalar("SELECT Account_Points FROM va_Member_BasicInfo WHERE MemberID='" + mid + "'")));
            Assert.Equal(4m, Convert.ToDecimal(Scalar("SELECT SUM(Stock_Count) FROM va_Gift_Stock WHERE Item_Code='H" + u + "'")));
            Assert.Contains("雨伞" + u, Callback(M + "/sale/gift_exchange_editlist.aspx", "PageTo|$|1"));

            // a counting bill: not begun cannot go back; with its gifts taken it is counting, and goes back to not begun
            int bill = int.Parse(Save("/gift/gift_stocktaking_step1.aspx", "add", new Dictionary<string, string>()).Substring(3));
            // The callback argument names the bill both as key and value. A bill with nothing
            // taken yet must be refused.
            Assert.Contains("不支持该操作", Callback(M + "/gift/gift_stocktakingbill_editlist.aspx", "BackToLastStep|" + bill + "$" + bill + "|1"));
            string take = M + "/gift/gift_stocktaking_takeitem.aspx?rid=" + bill;
            string page = site.Get(take);
            // Takes G and H into the counting bill. Their keys are sent as one comma list.
            site.PostBack(take + "&act=add", page, new Dictionary<string, string> { { "hfStockBillID", bill.ToString() }, { "rbnTakeOption", "1" }, { "hfKeyIDStorage", "G" + u + ",H" + u } });
            Assert.Equal("ok", Save("/gift/gift_stocktaking_step2.aspx", "finish", new Dictionary<string, string> { { "hfStockBillID", bill.ToString() } }));
            // After step 2 finishes, G's stock row shows status "2". Going back a step returns
            // both the bill and G's stock row to "1".
            Assert.Equal("2", Scalar("SELECT Stock_Status FROM va_Gift_Stock WHERE Item_Code='G" + u + "'").ToString());
            Assert.Contains("操作成功", Callback(M + "/gift/gift_stocktakingbill_editlist.aspx", "BackToLastStep|" + bill + "$" + bill + "|1"));
            Assert.Equal("1", Scalar("SELECT Status FROM va_Gift_Stocktaking_Master WHERE RID=" + bill).ToString());
            Assert.Equal("1", Scalar("SELECT Stock_Status FROM va_Gift_Stock WHERE Item_Code='G" + u + "'").ToString());
        }

        /// <summary>A gift in a new category, with a picture or none, and its in-bill of three.</summary>
        private string GiftInStock(string code, string name, string image)
        {
            // Each call gives the gift its own category named after the gift. Names must therefore
            // be unique per call, which the suffix in the callers' names ensures.
            Assert.Equal("ok", Save("/gift/gift_category_edit.aspx", "add", new Dictionary<string, string> { { "txtCategoryName", name + "类" } }));
            string cat = Scalar("SELECT Category_Code FROM va_GiftCategories WHERE Category_Name='" + name + "类'").ToString();
            Assert.Equal("ok", Save("/gift/gift_edit.aspx", "add", new Dictionary<string, string> {
                { "hfShopCode", "000" }, { "rbnItemType", "2" }, { "txtItemCode", code }, { "txtItemName", name }, { "txtInputCode", "x" },
                { "txtUnit", "个" }, { "ddlCategory", cat }, { "txtRemark", "" }, { "txtCostPoints", "50" }, { "txtItemImage", image },
                { "ddlAutoStockManage", "1" }, { "txtContent", "" } }));
            // One in-bill of 3 at 30, so each gift made here starts with a stock of 3.
            Assert.StartsWith("ok|", Save("/gift/gift_in.aspx", "add", Bill("In", "99", "王五", "2", cat, new[] { name, code, "30", "3" })));
            return cat;
        }

        [Fact]
        public void GiftShop_AGiftOnTheShopIsOrderedConfirmedShippedAndTaken_NoPictureAndEarlyTakeRefused()
        {
            // K gets a picture path and L none. Putting L on the gift shop is refused with the
            // upload message, while K is accepted.
            GiftInStock("K" + u, "台灯" + u, "/resources/gift/K" + u + ".jpg");
            GiftInStock("L" + u, "台历" + u, "");
            Func<string, Dictionary<string, string>> onShop = code => new Dictionary<string, string> {
                { "txtItemName_hiddenValue", code }, { "txtCostPoints", "50" }, { "txtStockCount", "3" }, { "rblIsReleased", "1" } };
            Assert.Contains("上传图片", Save("/giftshop/gift_edit.aspx", "add", onShop("L" + u)));
            Assert.Equal("ok", Save("/giftshop/gift_edit.aspx", "add", onShop("K" + u)));
            Assert.Contains("台灯" + u, Callback(M + "/giftshop/gift_editlist.aspx", "PageTo|$|1"));

            // the member orders it with points in the member centre (028's settle.aspx, through the Membershop core)
            string mid = "0070000001";   // a member db/z007_member.sql seeds
            // Gives the member exactly the 50 points the order costs.
            Assert.StartsWith("ok|", Save("/sale/point_donate.aspx", "add", new Dictionary<string, string> {
                { "hfMemberID", mid }, { "hfCardNo", "C0070001" }, { "hfMobileNo", "13800070001" }, { "hfMemberName", "张三" }, { "txtDonatePoints", "50" }, { "txtRemark", "" } }));
            // The order is built in code and created through the core Order business object with
            // the loaded system config, not through a page. Its line points at K's gift-shop RID,
            // read from va_GiftShop_Gifts.
            var order = new PRINENOR.Modules.Membershop.Core.Models.GiftShop.OrderInfo { MemberID = mid, Member_Name = "张三", Order_Costs = 50, PayType_Code = "20",
                Customer_Name = "张三", Customer_Mobile = "13800070001", Address = "中山路1号", Order_Status = "107", Create_Date = DateTime.Now };
            order.Items.Add(new PRINENOR.Modules.Membershop.Core.Models.GiftShop.OrderItemInfo { Item_ID = Convert.ToInt32(Scalar("SELECT RID FROM va_GiftShop_Gifts WHERE Item_Code='K" + u + "'")),
                Item_Type = "2", Item_Code = "K" + u, Item_Name = "台灯" + u, Unit = "个", Price = 50, Quantity = 1, Amount = 50 });
            PRINENOR.FX.Core.Config.SystemConfig config;
            PRINENOR.FX.Core.Config.SystemConfig.Load(out config);
            int id;
            string no, error;
            // Create reports failure through its return value and error text. The error is passed
            // as the assert's message, and the new order's id and number come back through out
            // parameters.
            Assert.True(new PRINENOR.Modules.Membershop.Core.Business.GiftShop.Order().Create(order, config, out id, out no, out error), error);
            Assert.Contains(no, Callback(M + "/giftshop/order_editlist.aspx", "PageTo|$|1"));

            // Every order action posts the same form: the order id as hfKey, an empty express
            // company and a tracking number built from the suffix.
            Func<string, string> act = a => Save("/giftshop/order_view.aspx", a, new Dictionary<string, string> { { "hfKey", id.ToString() }, { "expressCompanyCode", "" }, { "trackingNo", "SF" + u } });
            // Taking the order before it is confirmed or shipped is refused. The confirm, ship and
            // take that follow must each reply "ok", in that order.
            Assert.Contains("不是“配货中”或“商家已发货”状态", act("orderTake"));
            Assert.Equal("ok", act("orderConfirm"));
            Assert.Equal("ok", act("orderShip"));
            Assert.Equal("ok", act("orderTake"));
            Assert.Contains("SF" + u, site.Get(M + "/giftshop/order_view.aspx?orderID=" + id));
            // K's stock of 3 is down to 2 after the one ordered lamp.
            Assert.Equal(2m, Convert.ToDecimal(Scalar("SELECT SUM(Stock_Count) FROM va_Gift_Stock WHERE Item_Code='K" + u + "'")));
        }

        [Fact]
        public void Donations_PointsVouchersAndGiftsGivenAreListed_AGivenVoucherIsUsedOnce()
        {
            string mid = "0070000002";   // a member db/z007_member.sql seeds
            // Each call returns a fresh form, so the points, voucher and gift forms below do not
            // share added fields.
            Func<Dictionary<string, string>> who = () => new Dictionary<string, string> { { "hfMemberName", "李四" }, { "hfMemberID", mid },
                { "hfCardNo", "C0070002" }, { "hfMobileNo", "13800070002" }, { "ddlDonateType", "1" }, { "txtBizNo", "" }, { "txtRemark", "赠送" + u } };
            var points = who();
            points["txtDonatePoints"] = "20";
            Assert.StartsWith("ok|", Save("/sale/point_donate.aspx", "add", points));
            Assert.Contains("赠送" + u, Callback(M + "/sale/point_donate_editlist.aspx", "PageTo|$|1"));

            Assert.Equal("ok", Save("/voucher/voucher_create_release.aspx", "add", new Dictionary<string, string> {
                { "txtVoucherName", "五元券" + u }, { "txtFaceValue", "5" }, { "txtLimitMinConsumeAmountPerBill", "0" }, { "txtReleaseQuantity", "1" }, { "rbnYxqOptions", "1" } }));
            var voucher = who();
            voucher["hfVoucherNo"] = Scalar("SELECT Voucher_Code FROM va_Voucher_Dict WHERE Voucher_Name='五元券" + u + "'") + "100001";
            Assert.StartsWith("ok|", Save("/sale/voucher_donate.aspx", "add", voucher));
            // The same voucher number given a second time is refused.
            Assert.Contains("已经赠送给其他人", Save("/sale/voucher_donate.aspx", "add", voucher));
            Assert.Contains("赠送" + u, Callback(M + "/sale/voucher_donate_editlist.aspx", "PageTo|$|1"));

            string cat = GiftInStock("M" + u, "围巾" + u, "");
            var gift = who();
            // Adds the row fields of one M at 30 to the member form.
            foreach (var f in new Dictionary<string, string> { { "hfItemCode", "M" + u }, { "hfItemName", "围巾" + u }, { "hfUnit", "个" }, { "hfPrice", "30" }, { "txtQuantity", "1" }, { "hfAmount", "30" } })
                gift[f.Key] = f.Value;
            Assert.StartsWith("ok|", Save("/sale/gift_donate.aspx", "add", gift));
            // M: 3 from GiftInStock, minus the 1 given, leaves 2.
            Assert.Equal(2m, Convert.ToDecimal(Scalar("SELECT SUM(Stock_Count) FROM va_Gift_Stock WHERE Item_Code='M" + u + "'")));
            Assert.Contains("围巾" + u, Callback(M + "/gift/giftdonate_editlist.aspx", "PageTo|$|1"));

            // the voucher pays part of a consume of a service db/025_membershop_mobile.sql seeds, once
            Func<string, Dictionary<string, string>> consume = no => new Dictionary<string, string> {
                { "hfMemberName", "李四" }, { "hfMemberID", mid }, { "hfCardNo", "C0070002" }, { "hfMobileNo", "13800070002" }, { "txtMerchant_hiddenValue", "" },
                { "txtMerchant", "" }, { "txtRemark", "" }, { "hfStrategyCode", "" }, { "hfPayonlineOrderNo", "" }, { "txtDebtCustomerName", "" }, { "txtDebtMobileNo", "" },
                { "hfPayAmount", "25" }, { "hfVoucherNo", no }, { "hfVoucherFaceValue", "5" }, { "ddlPayTypes", "3" }, { "hfItemType", "1" }, { "hfItemCategory", "251" },
                { "hfItemName", "精致洗车" }, { "hfItemCode", "9251" }, { "hfItemSpecCode", "" }, { "hfItemSpecValue", "" }, { "hfItemDeviceIDs", "" }, { "hfUnit", "次" },
                { "hfPrice", "30" }, { "txtFinalPrice", "30" }, { "txtQuantity", "1" }, { "hfAmount", "30" }, { "txtWaiterName", "" }, { "hfWaiterCode", "" },
                { "hfTotalAmount", "30" }, { "hfTotalCharges", "30" }, { "hfExtendKeyValues", "" } };
            Assert.StartsWith("ok|", Save("/consume/charge_by_item.aspx", "add", consume(voucher["hfVoucherNo"])));
            // The second consume with the same voucher is refused, and the instance's Using_Flag
            // is "1".
            Assert.Contains("已经使用过", Save("/consume/charge_by_item.aspx", "add", consume(voucher["hfVoucherNo"])));
            Assert.Equal("1", Scalar("SELECT Using_Flag FROM va_Voucher_Instances WHERE VoucherNo='" + voucher["hfVoucherNo"] + "'").ToString());
        }

        [Fact]
        public void Vouchers_ReleasedWithNumberedInstances_EmptyNameRefused()
        {
            // Voucher forms with face value 10 and the given release quantity.
            Func<string, string, Dictionary<string, string>> voucher = (name, quantity) => new Dictionary<string, string> {
                { "txtVoucherName", name }, { "txtFaceValue", "10" }, { "txtLimitMinConsumeAmountPerBill", "0" }, { "txtReleaseQuantity", quantity }, { "rbnYxqOptions", "1" } };
            Assert.Equal("ok", Save("/voucher/voucher_create_release.aspx", "add", voucher("十元券" + u, "3")));
            Assert.Equal("ok", Save("/voucher/voucher_create_release.aspx", "add", voucher("二十元券" + u, "2")));
            Assert.Contains("不能为空", Save("/voucher/voucher_create_release.aspx", "add", voucher("", "2")));

            string code = Scalar("SELECT Voucher_Code FROM va_Voucher_Dict WHERE Voucher_Name='十元券" + u + "'").ToString();
            // Releasing 3 records Released_Quantity 3, and the instance list shows numbers from
            // code+"100001" through code+"100003".
            Assert.Equal(3, Convert.ToInt32(Scalar("SELECT Released_Quantity FROM va_Voucher_Dict WHERE Voucher_Code='" + code + "'")));
            string instances = Callback(M + "/voucher/voucher_instances.aspx?vouchercode=" + code, "PageTo|$|1");
            Assert.Contains(code + "100001", instances);
            Assert.Contains(code + "100003", instances);
            Assert.Contains("二十元券" + u, Callback(M + "/voucher/voucher_editlist.aspx", "PageTo|$|1"));
        }

        [Fact]
        public void PointCardTermsAndAppointments_AddTwoListHandle_MistakesRefused()
        {
            // A card form with one service line at a discounted price of 8. hfAmount and
            // hfTotalAmount are 8 × count, e.g. count "10" gives "80".
            Func<string, string, Dictionary<string, string>> card = (name, count) => new Dictionary<string, string> {
                { "rbnCardType", "1" }, { "txtCardName", name }, { "ddlEnableRule", "1" }, { "txtSrvCount", count }, { "hfCardPrice", "80" },
                { "txtRemark", "" }, { "rbnStatus", "1" }, { "hfItemType", "1" }, { "hfItemName", "洗发" }, { "hfItemCode", "X" + u }, { "hfUnit", "次" },
                { "hfPrice", "10" }, { "txtDiscountedPrice", "8" }, { "txtQuantity", count }, { "hfAmount", (8 * int.Parse(count)).ToString() }, { "hfTotalAmount", (8 * int.Parse(count)).ToString() } };
            Assert.Equal("ok", Save("/pointcard/pointcard_edit.aspx", "add", card("十次卡" + u, "10")));
            Assert.Equal("ok", Save("/pointcard/pointcard_edit.aspx", "add", card("五次卡" + u, "5")));
            Assert.Contains("不能为空", Save("/pointcard/pointcard_edit.aspx", "add", card("", "5")));
            Assert.Contains("五次卡" + u, Callback(M + "/pointcard/pointcard_editlist.aspx", "PageTo|$|1"));

            string mid = "0070000001";   // a member db/z007_member.sql seeds
            // The member and card fields use the seeded member's ID for both ID and card number.
            // The item fields form the booked service.
            Func<string, string, Dictionary<string, string>> book = (date, item) => new Dictionary<string, string> {
                { "hfMemberName", "预约" + u }, { "hfMemberID", mid }, { "hfCardNo", mid }, { "hfMobileNo", "139" + u }, { "txtAppointmentDate", date },
                { "txtRemark", "" }, { "hfItemType", "1" }, { "hfItemCategory", "" }, { "hfItemName", item }, { "hfItemCode", "X" + u } };
            string day = DateTime.Today.AddDays(2).ToString("yyyy-MM-dd");
            Assert.StartsWith("ok", Save("/appointment/service_appointment_add.aspx", "add", book(day, "洗发" + u)));
            Assert.StartsWith("ok", Save("/appointment/service_appointment_add.aspx", "add", book(DateTime.Today.AddDays(3).ToString("yyyy-MM-dd"), "护理" + u)));
            // A past date is refused with the message that it may not be before today.
            Assert.Contains("不能小于当前日期", Save("/appointment/service_appointment_add.aspx", "add", book("2020-01-01", "洗发" + u)));
            // no service picked: the view posts none of an item's fields
            Dictionary<string, string> none = book(day, "");
            // Drops every item field, as the view posts it with no service picked.
            foreach (string f in new[] { "hfItemType", "hfItemCategory", "hfItemName", "hfItemCode" }) none.Remove(f);
            Assert.Contains("请选择预约项目", Save("/appointment/service_appointment_add.aspx", "add", none));
            Assert.Contains("护理" + u, Callback(M + "/appointment/service_appointment_editlist.aspx", "PageTo|$|1"));

            int rid = Convert.ToInt32(Scalar("SELECT RID FROM va_Service_Appointments WHERE Item_Name='洗发" + u + "'"));
            // The CX command cancels the appointment with the reason after '$'. The canceled list
            // then shows that reason.
            Assert.Contains("更新成功 1 条", Callback(M + "/appointment/service_appointment_editlist.aspx", "CX|" + rid + "$客户改期|1"));
            Assert.Contains("客户改期", Callback(M + "/appointment/canceled_service_appointment_editlist.aspx", "PageTo|$|1"));
            int other = Convert.ToInt32(Scalar("SELECT RID FROM va_Service_Appointments WHERE Item_Name='护理" + u + "'"));
            // AppointmentChange takes the new date after '$'. "x" is refused as a bad date format,
            // and a real date moves the appointment, checked in the table.
            Assert.Contains("预约日期的格式错误", Callback(M + "/appointment/service_appointment_editlist.aspx", "AppointmentChange|" + other + "$x|1"));
            string later = DateTime.Today.AddDays(5).ToString("yyyy-MM-dd");
            Assert.Contains("更新成功 1 条", Callback(M + "/appointment/service_appointment_editlist.aspx", "AppointmentChange|" + other + "$" + later + "|1"));
            Assert.Equal(DateTime.Today.AddDays(5), Convert.ToDateTime(Scalar("SELECT Appointment_Date FROM va_Service_Appointments WHERE RID=" + other)));
            // booked at the counter it is confirmed already: a second confirmation changes nothing
            Assert.Contains("失败 1 条", Callback(M + "/appointment/service_appointment_editlist.aspx", "Confirm|" + other + "$|1"));
        }

        [Fact]
        public void SaleActivities_SetUpTwoAndList_ChargeForWalkInsRefused()
        {
            // Activity forms for shop "001", running from today for one month, with a given
            // business type and customer type.
            Func<string, string, string, Dictionary<string, string>> activity = (name, bizType, customers) => new Dictionary<string, string> {
                { "hfShopCode", "001" }, { "txtActivityName", name }, { "txtActivityDesc", "" }, { "ddlBizType", bizType }, { "ddlLimitCustomerType", customers },
                { "ckbMemberLevel", "" }, { "txtBeginDate", DateTime.Today.ToString("yyyy-MM-dd") }, { "txtEndDate", DateTime.Today.AddMonths(1).ToString("yyyy-MM-dd") } };
            Assert.StartsWith("ok|", Save("/sale/saleactivity_edit.aspx", "add", activity("充值送分" + u, "1", "3")));
            Assert.StartsWith("ok|", Save("/sale/saleactivity_edit.aspx", "add", activity("消费满减" + u, "2", "3")));
            // Business type "1" paired with customer type "2" is refused with the "不能为散客" message,
            // while type "1" with customer type "3" was accepted above.
            Assert.Contains("不能为散客", Save("/sale/saleactivity_edit.aspx", "add", activity("充值散客" + u, "1", "2")));
            Assert.Contains("不能为空", Save("/sale/saleactivity_edit.aspx", "add", activity("", "2", "3")));
            // The list is searched by the suffix with range=1, and both activities added must
            // appear.
            string list = Callback(M + "/sale/SaleActivity_EditList.aspx?range=1&keywords=" + u, "PageTo|$|1");
            Assert.Contains("充值送分" + u, list);
            Assert.Contains("消费满减" + u, list);
        }

        [Fact]
        public void DayReport_ReturnsTheDaysFiguresAsJson_BadDateIsAnError()
        {
            // Asks the day report for today only. A JSON object is returned that starts with the
            // czhj figure and holds the fenleixiaoshou array.
            string page = M + "/consume/master_dayreport_getstatdata.aspx?shopcode=001&begindate=" + DateTime.Today.ToString("yyyy-MM-dd");
            string report = site.Get(page + "&enddate=" + DateTime.Today.ToString("yyyy-MM-dd"));
            Assert.StartsWith("{\"czhj\":", report);
            Assert.Contains("\"fenleixiaoshou\":[", report);
            // A begin date that does not parse gives the plain reply "error".
            Assert.Equal("error", site.Get(M + "/consume/master_dayreport_getstatdata.aspx?shopcode=001&begindate=x").Trim());
        }

        [Fact]
        public void CorporateAnnouncements_AddTwoAndList_EmptyTitleRefused()
        {
            // Notice forms with a fixed content and status "1", varying only by title.
            Func<string, Dictionary<string, string>> notice = title => new Dictionary<string, string> { { "txtTitle", title }, { "txtContent", "内容" + u }, { "rblStatus", "1" } };
            Assert.Equal("ok", Save("/corporateaffairs/announcement_edit.aspx", "add", notice("放假通知" + u)));
            Assert.Equal("ok", Save("/corporateaffairs/announcement_edit.aspx", "add", notice("年会通知" + u)));
            Assert.Contains("不能为空", Save("/corporateaffairs/announcement_edit.aspx", "add", notice("")));
            string list = Callback(M + "/corporateaffairs/announcement_editlist.aspx", "PageTo|$|1");
            Assert.Contains("放假通知" + u, list);
            Assert.Contains("年会通知" + u, list);
            string rid = Scalar("SELECT RID FROM va_Announcements WHERE Title='年会通知" + u + "'").ToString();
            // Deletes the second notice through the list callback, using its RID read back by
            // title.
            Assert.Contains("删除成功！", Callback(M + "/corporateaffairs/announcement_editlist.aspx", "Del|" + rid + "$|1"));
        }

        /// <summary>Where a bill's view sends the browser (its own page when it shows the bill).</summary>
        private string ViewOf(string folder, string prefix, string bill)
        {
            // Site.Status and site.Location belong to this request only, so they are read right
            // after the Get. With an OK status the page itself is returned. Otherwise the redirect
            // target is returned, which is where the view sent the browser.
            string html = site.Get(M + "/" + folder + "/" + prefix + "stocktakingbill_view.aspx?rid=" + bill);
            return site.Status == HttpStatusCode.OK ? html : site.Location;
        }

        [Theory]
        [InlineData("goods", "chargeitem_", "va_ChargeItem_Stocktaking_Master")]
        [InlineData("gift", "gift_", "va_Gift_Stocktaking_Master")]
        public void CountingBillView_NotBegunGoesOnToStep2_CountingToStep3_AFinishedOneShowsItself(string folder, string prefix, string table)
        {
            // A new counting bill left in its first status.
            string bill = Save("/" + folder + "/" + prefix + "stocktaking_step1.aspx", "add", new Dictionary<string, string>()).Substring(3);
            Assert.Contains(prefix + "stocktaking_step2.aspx?rid=" + bill, ViewOf(folder, prefix, bill));
            // The page body and the redirect target are joined, so the check passes whether the
            // step-2 link is in the page or in a redirect.
            Assert.Contains(prefix + "stocktaking_step2.aspx?rid=" + bill, site.Get(M + "/" + folder + "/" + prefix + "stocktaking_step3.aspx?rid=" + bill) + site.Location);
            // The status is set straight in the table to skip the counting steps. With Status '2'
            // the view sends the browser on to step 3.
            Scalar("UPDATE " + table + " SET Status='2' WHERE RID=" + bill);
            Assert.Contains(prefix + "stocktaking_step3.aspx?rid=" + bill, ViewOf(folder, prefix, bill));
            // With Status '3' the view shows the bill itself, so its Bill_No is in the page. Step
            // 3 then sends the browser back to the view.
            Scalar("UPDATE " + table + " SET Status='3' WHERE RID=" + bill);
            string billNo = Scalar("SELECT Bill_No FROM " + table + " WHERE RID=" + bill).ToString();
            Assert.Contains(billNo, ViewOf(folder, prefix, bill));
            Assert.Contains(prefix + "stocktakingbill_view.aspx?rid=" + bill, site.Get(M + "/" + folder + "/" + prefix + "stocktaking_step3.aspx?rid=" + bill) + site.Location);
        }

        [Fact]
        public void ActivityNotices_AreMembersNotices_NotInTheStaffsNewNoticesFeed()
        {
            string title = "会员日" + u;
            // The activity notice is added with status "2". It is stored with Announcement_Type
            // "2" and must not appear in the staff's new-notices JSON under its RID.
            Assert.Equal("ok", Save("/activity/announcement_edit.aspx", "add", new Dictionary<string, string> { { "txtTitle", title }, { "txtContent", "周六会员日" }, { "rblStatus", "2" } }));
            Assert.Equal("2", Scalar("SELECT Announcement_Type FROM va_Announcements WHERE Title='" + title + "'").ToString());
            string rid = Scalar("SELECT RID FROM va_Announcements WHERE Title='" + title + "'").ToString();
            Assert.DoesNotContain("\"rid\":\"" + rid + "\"", site.Get(M + "/corporateaffairs/get_new_announcements_json.aspx"));
        }

        [Fact]
        public void LeaderQueryNavs_LinkTheirReports()
        {
            // Each nav page must link its report by a relative href.
            Assert.Contains("href=\"chargeitem_salerank_list.aspx\"", site.Get(M + "/leaderquery/chargeitem_sale_analysis_nav.aspx"));
            Assert.Contains("href=\"chargeitem_stockinsum_list.aspx\"", site.Get(M + "/leaderquery/chargeitem_stockin_analysis_nav.aspx"));
            Assert.Contains("href=\"chargeitem_stockoutsum_list.aspx\"", site.Get(M + "/leaderquery/chargeitem_stockout_analysis_nav.aspx"));
        }

        [Fact]
        public void BirthdayPreview_ListsTheMembersBornOnTheDayAsked()
        {
            string mobile = "136" + u;
            // The member added with this mobile is meant to be born today. So the preview for
            // today lists it, and the preview for tomorrow does not.
            MembershopJobTests.AddMember(mobile);   // born today
            string preview = M + "/sms/member_birthdaygreet_list_preview.aspx?birthdate=";
            Assert.Contains(mobile, Callback(preview + DateTime.Today.ToString("yyyy-MM-dd"), "PageTo|$|1"));
            Assert.DoesNotContain(mobile, Callback(preview + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"), "PageTo|$|1"));
        }
    }
}
