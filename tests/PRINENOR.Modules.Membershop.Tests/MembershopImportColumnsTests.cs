/*
 * Checks two import pages over HTTP. The supplier import page states its own column names in a
 * hint line. The fact reads that line, builds a two-row workbook with exactly those headers, runs
 * the check step, submits the checked page, and then finds the new supplier in a goods query
 * dropdown. The gift import fact builds a sheet whose exchange points are not a whole number and
 * expects the check step to refuse it by row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace PRINENOR.Tests
{
    /// <summary>023 供应商导入 names its columns in its own line (「第一行为列名：…」); a sheet with just those headers imports.</summary>
    public class MembershopImportColumnsTests
    {
        private const string M = "/modules/membershop";
        private readonly SiteClient site = new SiteClient();
        private readonly string u = (DateTime.Now.Ticks % 100000000).ToString("D8");

        [Fact]
        public void SupplierImport_SheetOfTheNamedColumns_Imports()
        {
            Assert.True(site.SignIn());
            string import = M + "/basic/supplier_import.aspx";
            // Takes the text after the column-name hint up to a full-width semicolon, a full-width
            // closing parenthesis or a tag, and splits it on "、". The header row therefore follows
            // the page even if its columns change.
            string[] names = Regex.Match(site.Get(import), "第一行为列名：([^；）<]+)").Groups[1].Value.Split('、');
            // Every cell of the first data row is "丙供"+u and every cell of the second is "丁供"+u,
            // whichever columns the page named.
            byte[] sheet = SiteClient.Xlsx(names, names.Select(n => "丙供" + u).ToArray(), names.Select(n => "丁供" + u).ToArray());

            // Uploading presses btnCheckData. The page that comes back carries the checked state,
            // and it is posted back with btnSubmit to do the import.
            string checkedPage = site.Upload(import, "btnCheckData", "fuFile", "suppliers.xlsx", sheet);
            Assert.Contains("数据校验通过", checkedPage);
            Assert.Contains("全部导入成功", site.PostBack(import, checkedPage, new Dictionary<string, string> { { "btnSubmit", "提交" } }));
            Assert.Contains(">丙供" + u + "</option>", site.Get(M + "/goods/query/chargeitem_supplier_provideitems.aspx"));
        }

        [Fact]
        public void GiftImport_PointsThatAreNoWholeNumber_Refused()
        {
            Assert.True(site.SignIn());
            string[] names = { "所属分类", "礼品编码", "礼品名称", "单位", "兑换分值", "自动库存管理" };
            // The first data row gives the exchange points as "abc" and the second leaves them
            // empty.
            byte[] sheet = SiteClient.Xlsx(names, new[] { "日用", "A" + u, "水杯" + u, "个", "abc", "" }, new[] { "日用", "B" + u, "雨伞" + u, "把", "", "" });
            // The header row counts as row 1, so the "abc" row is reported as row 2.
            Assert.Contains("第 2 行：兑换分值必须为整数", site.Upload(M + "/gift/gift_import.aspx", "btnCheckData", "fuFile", "gifts.xlsx", sheet));
        }
    }
}
