/*
 * Drives the membershop pages over HTTP through a signed-in SiteClient to check that the supply
 * and item-sales reports list only the supplier or item picked. Each test first creates its own
 * data: imported suppliers, items, a 采购入库 per supplier, or two charges. Every code and name
 * carries the suffix u. Each report is then searched by posting the option's value into the page's
 * hidden box, and the test checks which names or sums appear. Search follows the redirect that the
 * 查询 postback returns and, for paged reports, asks the page callback for page 1.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace PRINENOR.Tests
{
    /// <summary>
    /// 023's supply and item-sales reports searched by the supplier or item picked from the view's list (the option's
    /// value is the code the search reads): two suppliers imported, each supplying its own goods by a 采购入库; two services
    /// consumed today.
    /// </summary>
    public class MembershopSupplyReportTests
    {
        private const string M = "/modules/membershop";
        private readonly SiteClient site = new SiteClient();
        /// <summary>
        /// Last eight digits of the current tick count, zero-padded by "D8", appended to every code
        /// and name so this run's rows differ from earlier runs'. For example, ticks ending in
        /// 01234567 give "01234567".
        /// </summary>
        private readonly string u = (DateTime.Now.Ticks % 100000000).ToString("D8");

        public MembershopSupplyReportTests()
        {
            // WebContext.Use() runs before sign-in, and SignIn must succeed or every test fails
            // here.
            WebContext.Use();
            Assert.True(site.SignIn());
        }

        private string Save(string page, string act, Dictionary<string, string> form)
        {
            // The act goes in the query string. The reply is trimmed, so the exact "ok" and the
            // "ok|" prefix checks ignore surrounding whitespace.
            return site.Post(M + page + "?act=" + act, form).Trim();
        }

        /// <summary>The value of the option the view lists under this text.</summary>
        private static string Option(string html, string text)
        {
            // Regex.Escape makes the option text match literally. The captured value cannot
            // contain a quote. No match yields "", which the next assert rejects.
            string value = Regex.Match(html, "<option value=\"([^\"]+)\">" + Regex.Escape(text) + "</option>").Groups[1].Value;
            Assert.NotEqual("", value);
            return value;
        }

        /// <summary>Picks the option (the code into the hidden box), 查询, and the rows of the page searched.</summary>
        private string Search(string page, string hidden, string code, bool callback)
        {
            string html = site.Get(M + page);
            // The search postback must answer 302 Found. Its Location is the results URL, which is
            // fetched next.
            site.PostBack(M + page, html, new Dictionary<string, string> { { hidden, code }, { "btnSearch", "查询" } });
            Assert.Equal(HttpStatusCode.Found, site.Status);
            string found = site.Location;
            html = site.Get(found);
            if (!callback) return html;
            // The callback with PageTo|$|1 asks for the first page of rows. Everything up to and
            // including the first '|' is dropped. With no '|', IndexOf gives -1, and Substring(0)
            // keeps the whole reply.
            string reply = site.PostBack(found, html, new Dictionary<string, string> { { "__CALLBACKID", "__Page" }, { "__CALLBACKPARAM", "PageTo|$|1" } });
            return reply.Substring(reply.IndexOf('|') + 1);
        }

        /// <summary>
        /// Every item gets price 30 and purchase price 5 in shop "000". The category is passed as
        /// "category|type", such as "252|2" for goods or "251|1" for services.
        /// </summary>
        private Dictionary<string, string> Item(string code, string name, string category)
        {
            return new Dictionary<string, string> {
                { "hfShopCode", "000" }, { "txtItemCode", code }, { "txtItemName", name }, { "txtInputCode", "x" }, { "txtItemImage", "" },
                { "txtUnit", "个" }, { "ddlCategory", category }, { "txtPrice", "30" }, { "txtPurchasePrice", "5" }, { "ddlCommisionType", "0" },
                { "txtCommisionXS", "0" }, { "ddlStockManage", "0" }, { "txtMinLevelNumber", "0" }, { "ddlIsDeviceIDEnabled", "0" },
                { "ddlIsSupportSaleActivity", "0" }, { "ddlIsSupportAppointment", "0" }, { "txtMemberDiscount", "1" }, { "txtMemberPrice", "30" },
                { "ddlIsReleasedToPortal", "0" }, { "txtRemark", "" }, { "txtContent", "" } };
        }

        /// <summary>A 采购入库 of one product (db/025's category 252) from a supplier.</summary>
        private void StockIn(string supplierCode, string supplierName, string itemCode, string itemName)
        {
            // Four units at price 5 give amount and total 20. Hidden value "02" goes with 采购入库,
            // and trading object type 1 goes with the supplier.
            Assert.StartsWith("ok|", Save("/goods/chargeitem_in.aspx", "add", new Dictionary<string, string> {
                { "txtInClass", "采购入库" }, { "txtInClass_hiddenValue", "02" }, { "txtTradingObject", supplierName }, { "txtTradingObject_hiddenValue", supplierCode },
                { "hfTradingObjectType", "1" }, { "txtRemark", "" }, { "hfItemType", "2" }, { "hfItemCategory", "252" }, { "hfItemName", itemName },
                { "hfItemCode", itemCode }, { "hfItemSpecCode", "" }, { "hfItemSpecValue", "" }, { "hfUnit", "个" }, { "txtPrice", "5" },
                { "txtQuantity", "4" }, { "hfAmount", "20" }, { "hfTotalAmount", "20" } }));
        }

        [Fact]
        public void SupplyReports_SearchedByTheSupplierOrGoodsPicked_ListOnlyThat()
        {
            // the shop's suppliers are imported (basic/supplier_import, 检查数据 then 提交)
            string import = M + "/basic/supplier_import.aspx";
            // The spreadsheet has header 供应商名称 and one row per supplier. The checked page's state
            // is posted back on 提交.
            string checkedPage = site.Upload(import, "btnCheckData", "fuFile", "suppliers.xlsx", SiteClient.Xlsx(new[] { "供应商名称" }, new[] { "甲供" + u }, new[] { "乙供" + u }));
            Assert.Contains("数据校验通过", checkedPage);
            Assert.Contains("全部导入成功", site.PostBack(import, checkedPage, new Dictionary<string, string> { { "btnSubmit", "提交" } }));

            string items = M + "/goods/query/chargeitem_supplier_provideitems.aspx";
            string page = site.Get(items);
            // Supplier codes are read from the report's own list, so they are exactly the values
            // its search reads.
            string a = Option(page, "甲供" + u), b = Option(page, "乙供" + u);
            Assert.Equal("ok", Save("/goods/chargeitem_edit.aspx", "add", Item("SA" + u, "毛巾" + u, "252|2")));
            Assert.Equal("ok", Save("/goods/chargeitem_edit.aspx", "add", Item("SB" + u, "浴巾" + u, "252|2")));
            StockIn(a, "甲供" + u, "SA" + u, "毛巾" + u);
            StockIn(b, "乙供" + u, "SB" + u, "浴巾" + u);

            // Searched by supplier A, the report must show A's towel item and not B's.
            string ofA = Search("/goods/query/chargeitem_supplier_provideitems.aspx", "txtSupplierName_hiddenValue", a, true);
            Assert.Contains("毛巾" + u, ofA);
            Assert.DoesNotContain("浴巾" + u, ofA);

            string source = "/goods/query/chargeitem_supplysource_analysis.aspx";
            // The source-analysis report is searched by the 浴巾 item's option and must list only
            // supplier B.
            string ofB = Search(source, "txtItemName_hiddenValue", Option(site.Get(M + source), "浴巾" + u), true);
            Assert.Contains("乙供" + u, ofB);
            Assert.DoesNotContain("甲供" + u, ofB);
        }

        [Fact]
        public void ItemSales_ByDayAndByMonth_SearchedByTheItemPicked_SumOnlyThatItem()
        {
            Assert.Equal("ok", Save("/goods/chargeitem_edit.aspx", "add", Item("SX" + u, "洗头" + u, "251|1")));
            Assert.Equal("ok", Save("/goods/chargeitem_edit.aspx", "add", Item("SY" + u, "剪发" + u, "251|1")));
            // Each line holds code, name and amount: 13 for the first service and 29 for the
            // second. Each is charged once at that price.
            foreach (string[] line in new[] { new[] { "SX" + u, "洗头" + u, "13" }, new[] { "SY" + u, "剪发" + u, "29" } })
                Assert.StartsWith("ok|", Save("/consume/charge_by_item.aspx", "add", new Dictionary<string, string> {
                    { "hfMemberName", "李四" }, { "hfMemberID", "0070000002" }, { "hfCardNo", "C0070002" }, { "hfMobileNo", "13800070002" },   // db/z007_member.sql's
                    { "txtMerchant_hiddenValue", "" }, { "txtMerchant", "" }, { "txtRemark", "" }, { "hfStrategyCode", "" }, { "hfPayonlineOrderNo", "" },
                    { "txtDebtCustomerName", "" }, { "txtDebtMobileNo", "" }, { "hfPayAmount", line[2] }, { "hfVoucherNo", "" }, { "hfVoucherFaceValue", "0" },
                    { "ddlPayTypes", "3" }, { "hfItemType", "1" }, { "hfItemCategory", "251" }, { "hfItemName", line[1] }, { "hfItemCode", line[0] },
                    { "hfItemSpecCode", "" }, { "hfItemSpecValue", "" }, { "hfItemDeviceIDs", "" }, { "hfUnit", "个" }, { "hfPrice", line[2] },
                    { "txtFinalPrice", line[2] }, { "txtQuantity", "1" }, { "hfAmount", line[2] }, { "txtWaiterName", "" }, { "hfWaiterCode", "" },
                    { "hfTotalAmount", line[2] }, { "hfTotalCharges", line[2] }, { "hfExtendKeyValues", "" } }));

            foreach (string page in new[] { "/leaderquery/stat/sale_analysis_itemsale_byday.aspx", "/leaderquery/stat/sale_analysis_itemsale_bymonth.aspx" })
            {
                // These reports are read straight from the redirected page, with no callback.
                string rows = Search(page, "txtItemName_hiddenValue", Option(site.Get(M + page), "洗头" + u), false);
                Assert.Contains("value=\"洗头" + u + "\"", rows);
                // Only 13.00 may appear. 29.00 would be the other item, and 42.00 (13 + 29) would
                // mean both were summed.
                Assert.Contains("<td>13.00</td>", rows);
                Assert.DoesNotContain("<td>29.00</td>", rows);
                Assert.DoesNotContain("<td>42.00</td>", rows);
            }
        }

    }
}
