/*
 * Builds an Excel sheet from the column names that the import page itself states, uploads it for
 * checking, submits the checked page to import, then finds the imported gift in the gift list by
 * the run's time suffix. A second sheet with only one data row shows that the header row is not
 * mistaken for data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PRINENOR.Tests;
using Xunit;

namespace PRINENOR.Modules.ObneVel.Tests
{
    /// <summary>017 礼品导入 names its columns in its own line (「第一行为列名：…」); a sheet with just those headers imports.</summary>
    [Trait("site", "1")]
    public class ImportColumnsTests
    {
        private const string M = "/modules/member/";
        private readonly SiteClient site = new SiteClient();
        /// <summary>
        /// Nine digits of the current time make the gift names unique per run, e.g. 甲礼143015123.
        /// </summary>
        private readonly string u = DateTime.Now.ToString("HHmmssfff");

        [Fact]
        public void GiftImport_SheetOfTheNamedColumns_Imports()
        {
            Assert.True(site.SignIn());
            string import = M + "gift/gift_import.aspx";
            // Takes the text after 第一行为列名： up to a ；, a ）or a tag, and splits it on 、, so the
            // sheet's headers follow whatever list the page shows.
            string[] names = Regex.Match(site.Get(import), "第一行为列名：([^；）<]+)").Groups[1].Value.Split('、');
            // Every column gets the gift name except 单位, which gets 个.
            byte[] sheet = SiteClient.Xlsx(names, names.Select(n => n == "单位" ? "个" : "甲礼" + u).ToArray(), names.Select(n => n == "单位" ? "个" : "乙礼" + u).ToArray());

            string checkedPage = site.Upload(import, "btnCheckData", "fuFile", "gifts.xlsx", sheet);
            Assert.Contains("数据校验通过", checkedPage);
            // The import is posted back from the page the check returned, not from a fresh copy of
            // the import page.
            Assert.Contains("全部导入成功", site.PostBack(import, checkedPage, new Dictionary<string, string> { { "ddlImportOption", "2" }, { "btnSubmit", "导入" } }));
            string list = M + "gift/gift_editlist.aspx?range=1&searchfield=1&keywords=" + u;
            string html = site.Get(list);
            Assert.Contains("<td>甲礼" + u + "</td><td>个</td>", site.PostBack(list, html, new Dictionary<string, string> { { "__CALLBACKID", "__Page" }, { "__CALLBACKPARAM", "PageTo||1" } }));

            // 只有一行数据的表也导入（表头已是列名）
            checkedPage = site.Upload(import, "btnCheckData", "fuFile", "gift.xlsx", SiteClient.Xlsx(names, names.Select(n => n == "单位" ? "个" : "丙礼" + u).ToArray()));
            Assert.Contains("数据校验通过", checkedPage);
            Assert.Contains("全部导入成功", site.PostBack(import, checkedPage, new Dictionary<string, string> { { "ddlImportOption", "2" }, { "btnSubmit", "导入" } }));
        }
    }
}
