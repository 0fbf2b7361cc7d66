/*
 * Exercises two shop admin pages as a signed-in admin. Product tags are added, refused when
 * duplicate or empty, renamed through the ID read from the list callback, and deleted. The system
 * LOGO upload accepts a PNG, refuses a text file and serves the saved logo.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using PRINENOR.Tests;
using Xunit;

namespace PRINENOR.Modules.Shop.Tests
{
    /// <summary>
    /// Shop admin pages on the running site: product tags, the system LOGO upload.
    /// </summary>
    public class ShopAdminCmTests
    {
        static SiteClient Admin()
        {
            var c = new SiteClient();
            Assert.True(c.SignIn());
            return c;
        }

        /// <summary>
        /// Gets the page so that its form state goes back with the ASP.NET client callback, whose
        /// reply is the rendered list rows.
        /// </summary>
        static string Callback(SiteClient c, string path, string param)
        {
            return c.PostBack(path, c.Get(path), new Dictionary<string, string> { { "__CALLBACKID", "__Page" }, { "__CALLBACKPARAM", param } });
        }

        [Fact]
        public void Product_tags_added_renamed_listed_and_deleted()
        {
            var c = Admin();
            string edit = "/shop/admin/commodity/producttag_edit.aspx", list = "/shop/admin/commodity/producttag_editlist.aspx";
            string n = DateTime.Now.Ticks.ToString();
            Assert.Equal("ok", c.Post(edit + "?act=add", new Dictionary<string, string> { { "txtTagName", "热卖" + n } }));
            Assert.Equal("ok", c.Post(edit + "?act=add", new Dictionary<string, string> { { "txtTagName", "新品" + n } }));
            Assert.Contains("已经存在", c.Post(edit + "?act=add", new Dictionary<string, string> { { "txtTagName", "新品" + n } }));
            Assert.Contains("01|标签名称不能为空!", c.Post(edit + "?act=add", new Dictionary<string, string> { { "txtTagName", "" } }));

            // The ID comes from the link showing this run's 热卖 tag; renaming it to the other tag's
            // name must fail before the rename to 爆款 succeeds.
            string id = Regex.Match(Callback(c, list, "PageTo||1"), @"tagID=(\d+)"">热卖" + n).Groups[1].Value;
            Assert.Contains("已经存在", c.Post(edit + "?act=update", new Dictionary<string, string> { { "hfKey", id }, { "txtTagName", "新品" + n } }));
            Assert.Equal("ok", c.Post(edit + "?act=update", new Dictionary<string, string> { { "hfKey", id }, { "txtTagName", "爆款" + n } }));
            Assert.Contains("爆款" + n, Callback(c, list, "PageTo||1"));

            Assert.Contains("删除成功", Callback(c, list, "Del|" + id + "$|1"));
            // Deleting the same ID a second time finds nothing to delete.
            Assert.Contains("删除失败", Callback(c, list, "Del|" + id + "$|1"));
        }

        [Fact]
        public void System_logo_uploaded_and_a_text_file_refused()
        {
            var c = Admin();
            string path = "/shop/admin/basic/system_logo_change.aspx";
            Assert.Contains("系统Logo更换成功", c.Upload(path, "Button1", "upFileObj", "logo.png", Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNgAAIAAAUAAen63NgAAAAASUVORK5CYII=")));
            // The text upload comes after the PNG, so the 200 checked next also shows that a
            // refused upload leaves the saved logo in place.
            Assert.Contains("logo格式无效！", c.Upload(path, "Button1", "upFileObj", "logo.txt", new byte[] { 65 }));
            Assert.Equal(System.Net.HttpStatusCode.OK, StatusOf(c, "/shop/images/logo.png"));
        }

        /// <summary>
        /// Returns the status of the GET, read from the client's last response.
        /// </summary>
        static System.Net.HttpStatusCode StatusOf(SiteClient c, string path)
        {
            c.Get(path);
            return c.Status;
        }

    }
}
