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
        private readonly string u = (DateTime.Now.Ticks % 100000000).ToString("D8");

        public MembershopSupplyReportTests()
        {
            WebContext.Use();
            Assert.True(site.SignIn());
        }

        private string Save(string page, string act, Dictionary<string, string> form)
        {
            return site.Post(M + page + "?act=" + act, form).Trim();
        }

        /// <summary>The value of the option the view lists under this text.</summary>
        private static string Option(string html, string text)
        {
            string value = Regex.Match(html, "<option value=\"([^\"]+)\">" + Regex.Escape(text) + "</option>").Groups[1].Value;
            Assert.NotEqual("", value);
            return value;
        }

        /// <summary>Picks the option (the code into the hidden box), 查询, and the rows of the page searched.</summary>
        private string Search(string page, string hidden, string code, bool callback)
        {
            string html = site.Get(M + page);
            site.PostBack(M + page, html, new Dictionary<string, string> { { hidden, code }, { "btnSearch", "查询" } });
            Assert.Equal(HttpStatusCode.Found, site.Status);
            string found = site.Location;
            html = site.Get(found);
            if (!callback) return html;
            string reply = site.PostBack(found, html, new Dictionary<string, string> { { "__CALLBACKID", "__Page" }, { "__CALLBACKPARAM", "PageTo|$|1" } });
            return reply.Substring(reply.IndexOf('|') + 1);
        }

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
            string checkedPage = Upload(import, "btnCheckData", Xlsx(new[] { "供应商名称" }, new[] { "甲供" + u }, new[] { "乙供" + u }));
            Assert.Contains("数据校验通过", checkedPage);
            Assert.Contains("全部导入成功", site.PostBack(import, checkedPage, new Dictionary<string, string> { { "btnSubmit", "提交" } }));

            string items = M + "/goods/query/chargeitem_supplier_provideitems.aspx";
            string page = site.Get(items);
            string a = Option(page, "甲供" + u), b = Option(page, "乙供" + u);
            Assert.Equal("ok", Save("/goods/chargeitem_edit.aspx", "add", Item("SA" + u, "毛巾" + u, "252|2")));
            Assert.Equal("ok", Save("/goods/chargeitem_edit.aspx", "add", Item("SB" + u, "浴巾" + u, "252|2")));
            StockIn(a, "甲供" + u, "SA" + u, "毛巾" + u);
            StockIn(b, "乙供" + u, "SB" + u, "浴巾" + u);

            string ofA = Search("/goods/query/chargeitem_supplier_provideitems.aspx", "txtSupplierName_hiddenValue", a, true);
            Assert.Contains("毛巾" + u, ofA);
            Assert.DoesNotContain("浴巾" + u, ofA);

            string source = "/goods/query/chargeitem_supplysource_analysis.aspx";
            string ofB = Search(source, "txtItemName_hiddenValue", Option(site.Get(M + source), "浴巾" + u), true);
            Assert.Contains("乙供" + u, ofB);
            Assert.DoesNotContain("甲供" + u, ofB);
        }

        [Fact]
        public void ItemSales_ByDayAndByMonth_SearchedByTheItemPicked_SumOnlyThatItem()
        {
            Assert.Equal("ok", Save("/goods/chargeitem_edit.aspx", "add", Item("SX" + u, "洗头" + u, "251|1")));
            Assert.Equal("ok", Save("/goods/chargeitem_edit.aspx", "add", Item("SY" + u, "剪发" + u, "251|1")));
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
                string rows = Search(page, "txtItemName_hiddenValue", Option(site.Get(M + page), "洗头" + u), false);
                Assert.Contains("value=\"洗头" + u + "\"", rows);
                Assert.Contains("<td>13.00</td>", rows);
                Assert.DoesNotContain("<td>29.00</td>", rows);
                Assert.DoesNotContain("<td>42.00</td>", rows);
            }
        }

        /// <summary>Posts the page back with the button and the workbook in its file input.</summary>
        private string Upload(string path, string button, byte[] workbook)
        {
            string page = site.Get(path);
            var form = new MultipartFormDataContent();
            foreach (string name in new[] { "__VIEWSTATE", "__VIEWSTATEGENERATOR", "__EVENTVALIDATION" })
            {
                Match m = Regex.Match(page, "id=\"" + name + "\" value=\"([^\"]*)\"");
                if (m.Success) form.Add(new StringContent(WebUtility.HtmlDecode(m.Groups[1].Value)), name);
            }
            form.Add(new StringContent("x"), button);
            form.Add(new ByteArrayContent(workbook), "fuFile", "suppliers.xlsx");
            return new HttpClient(new HttpClientHandler { CookieContainer = site.Cookies }).PostAsync(SiteClient.BaseUrl + path, form).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>An .xlsx with one sheet: the header row and the rows, every cell an inline string.</summary>
        private static byte[] Xlsx(string[] header, params string[][] rows)
        {
            var all = new List<string[]> { header };
            all.AddRange(rows);
            var sheet = new System.Text.StringBuilder("<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
            for (int r = 0; r < all.Count; r++)
            {
                sheet.Append("<row r=\"" + (r + 1) + "\">");
                for (int c = 0; c < all[r].Length; c++)
                    sheet.Append("<c r=\"" + (char)('A' + c) + (r + 1) + "\" t=\"inlineStr\"><is><t>" + WebUtility.HtmlEncode(all[r][c]) + "</t></is></c>");
                sheet.Append("</row>");
            }
            const string rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            var parts = new Dictionary<string, string> {
                { "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>" },
                { "_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"" + rel + "/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>" },
                { "xl/workbook.xml", "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"" + rel + "\"><sheets><sheet name=\"Sheet1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>" },
                { "xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"" + rel + "/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>" },
                { "xl/worksheets/sheet1.xml", sheet.Append("</sheetData></worksheet>").ToString() } };
            using (var ms = new System.IO.MemoryStream())
            {
                using (var zip = new System.IO.Compression.ZipArchive(ms, System.IO.Compression.ZipArchiveMode.Create))
                    foreach (var part in parts)
                        using (var w = new System.IO.StreamWriter(zip.CreateEntry(part.Key).Open())) w.Write(part.Value);
                return ms.ToArray();
            }
        }
    }
}
