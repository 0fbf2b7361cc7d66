/*
 * Drives the 023 stock-in pages over HTTP against the running site, signed in by the constructor.
 * The first test imports two suppliers from a generated sheet and finishes stock initialisation.
 * It then reads the imported supplier's code from the in page's option list, posts a purchase bill
 * with that code, and checks the saved bill's Supplier_Code. Last, it posts the same bill with no
 * trading object and expects the exact refusal. The second test checks that the supplier picker
 * returns the same list with or without a LoginShopCode cookie that names no shop.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using PRINENOR.Utils;
using Xunit;
using DBConfig = PRINENOR.BizComponents.Member.Core.Config.DBConfig;

namespace PRINENOR.Tests
{
    /// <summary>
    /// 023's 项目入库 and 礼品入库: a 采购入库 takes its 往来单位 from the shop's suppliers that the view lists (the option's
    /// value is the code the add reads), and is refused with none picked.
    /// </summary>
    public class MembershopStockInSupplierTests
    {
        private const string M = "/modules/membershop";
        private readonly SiteClient site = new SiteClient();
        /// <summary>
        /// Eight-digit suffix taken from the clock's ticks, e.g. ticks ending in ...0004521 give
        /// "00004521". It is added to every name the tests create, so a rerun does not meet the
        /// rows left by an earlier run.
        /// </summary>
        private readonly string u = (DateTime.Now.Ticks % 100000000).ToString("D8");

        public MembershopStockInSupplierTests()
        {
            // Sets up the web context before signing in. A failed sign-in stops the test here,
            // before any page is posted.
            WebContext.Use();
            Assert.True(site.SignIn());
        }

        [Theory]
        [InlineData("/goods/chargeitem_initin.aspx", "/goods/chargeitem_in.aspx", "9252", "洗发水", "va_ChargeItem_In_Master")]   // db/025_membershop_mobile.sql's goods
        [InlineData("/gift/gift_initin.aspx", "/gift/gift_in.aspx", "9261", "保温杯", "va_Gift_In_Master")]                      // and gift
        public void PurchaseIn_SupplierPickedFromTheViewsList_IsOnTheBill_NoneIsRefused(string init, string page, string code, string name, string table)
        {
            string import = M + "/basic/supplier_import.aspx";
            // The sheet gets a header and two supplier rows. The upload goes through the check
            // button first, and the page it returns carries the form state that the submit
            // postback below needs.
            string checkedPage = site.Upload(import, "btnCheckData", "fuFile", "suppliers.xlsx", SiteClient.Xlsx(new[] { "供应商名称" }, new[] { "丙供" + u }, new[] { "丁供" + u }));   // (a sheet of one row reads as empty)
            Assert.Contains("全部导入成功", site.PostBack(import, checkedPage, new Dictionary<string, string> { { "btnSubmit", "提交" } }));
            site.Post(M + init + "?act=fininshInit", new Dictionary<string, string>());   // 完成库存初始化: the in page opens only after it
            // The captured option value is the code the add reads. An empty match means the
            // supplier never reached this shop's list, which the next assert rejects.
            string supplier = Regex.Match(site.Get(M + page), "<option value=\"([^\"]+)\">丙供" + u + "</option>").Groups[1].Value;
            Assert.NotEqual("", supplier);

            // The text and hidden value of the in class are sent together, as the view posts them.
            // The trading object's hidden value is the supplier code read above, not its name.
            var bill = new Dictionary<string, string> {
                { "txtInClass", "采购入库" }, { "txtInClass_hiddenValue", "02" }, { "txtTradingObject", "丙供" + u }, { "txtTradingObject_hiddenValue", supplier },
                { "hfTradingObjectType", "1" }, { "txtRemark", "" }, { "hfItemType", "2" }, { "hfItemCategory", "252" }, { "hfItemName", name },
                { "hfItemCode", code }, { "hfItemSpecCode", "" }, { "hfItemSpecValue", "" }, { "hfItemDeviceIDs", "" }, { "hfUnit", "个" },
                { "txtPrice", "5" }, { "txtQuantity", "1" }, { "hfAmount", "5" }, { "hfTotalAmount", "5" } };
            string reply = site.Post(M + page + "?act=add", bill).Trim();
            Assert.StartsWith("ok|", reply);
            // A successful reply is "ok|" followed by the bill number, so Substring(3) is the
            // number used to find the saved row in the bill's table.
            Assert.Equal(supplier, SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, "SELECT Supplier_Code FROM " + table + " WHERE Bill_No='" + reply.Substring(3) + "'"));

            // Clearing all three trading-object fields stands for a purchase with no supplier
            // picked. The rest of the bill is left as it was accepted.
            bill["txtTradingObject"] = bill["txtTradingObject_hiddenValue"] = bill["hfTradingObjectType"] = "";
            Assert.Equal("01|当入库类型为‘采购入库’时，往来单位不能为空并且必须从列表中选择!", site.Post(M + page + "?act=add", bill).Trim());
        }

        // 供应商下拉（取登录门店的供应商）：LoginShopCode cookie 不是已有的门店时不用它，其中的引号不进 SQL
        [Fact]
        public void SupplierPicker_ShopCookieNotAShop_ListsAsWithoutIt()
        {
            string picker = M + "/member/smartdropdownlist_datasrc/get_chargeitem_supplier.aspx?keywords=";
            // The list as the picker returns it with only the signed-in session's cookies.
            string plain = site.Get(picker);
            // The quote in the cookie value is part of the case under test: the list must come out
            // exactly as it did without the cookie.
            site.Cookies.Add(new Uri(SiteClient.BaseUrl), new System.Net.Cookie("LoginShopCode", "001'", "/"));
            Assert.Equal(plain, site.Get(picker));
        }
    }
}
