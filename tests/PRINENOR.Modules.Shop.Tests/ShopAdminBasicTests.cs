/*
 * Drives the shop admin's basic-data pages over HTTP as a signed-in admin and asserts on the
 * literal replies: "ok" or an "01|message" for ?act= posts, and rendered rows for list callbacks.
 * Each test gets its own client from Admin, and the Callback and Form helpers turn a page path or
 * a flat list of names and values into the requests the pages expect. Names carry
 * DateTime.Now.Ticks so that reruns against the same database don't collide with rows an earlier
 * run left. Some tests write into the site's folders on disk, found through SiteRoot, and two
 * upload the fixed bytes from Png.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using PRINENOR.Tests;
using Xunit;

namespace PRINENOR.Modules.Shop.Tests
{
    /// <summary>
    /// The shop admin's basic data and settings brought in last, on the running site: payment methods, article image /
    /// member agreement / micro-shop QR code settings, site templates, products imported from Excel, tag products, the
    /// sale image upload.
    /// </summary>
    public class ShopAdminBasicTests
    {
        /// <summary>
        /// Signs a fresh client in and fails the test at once if sign-in does not succeed, so every
        /// later assertion runs with an admin session.
        /// </summary>
        static SiteClient Admin()
        {
            var c = new SiteClient();
            Assert.True(c.SignIn());
            return c;
        }

        /// <summary>
        /// Fetches the page first so that PostBack can send back the page's own form state, then
        /// raises an ASP.NET client callback on the page itself; param is the page's command
        /// string, such as "PageTo||1" for the first page of rows or "Del|41$|1" to delete key 41.
        /// </summary>
        static string Callback(SiteClient c, string path, string param)
        {
            return c.PostBack(path, c.Get(path), new Dictionary<string, string> { { "__CALLBACKID", "__Page" }, { "__CALLBACKPARAM", param } });
        }

        /// <summary>
        /// Reads the arguments in pairs as name, value, name, value; a repeated name keeps its last
        /// value, and an odd count throws IndexOutOfRangeException when kv[i + 1] runs past the
        /// end.
        /// </summary>
        static Dictionary<string, string> Form(params string[] kv)
        {
            var d = new Dictionary<string, string>();
            for (int i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
            return d;
        }

        /// <summary>
        /// Code 41 is added, renamed, reordered and deleted, while code 30 only serves as the
        /// existing method that makes duplicate codes fail.
        /// </summary>
        [Fact]
        public void Payment_methods_added_edited_ordered_and_deleted()
        {
            var c = Admin();
            string edit = "/shop/admin/sale/payment_edit.aspx", list = "/shop/admin/sale/payment_editlist.aspx";
            // The tick count makes the method name unique to this run, so the list and delete
            // checks find only this run's row.
            string n = DateTime.Now.Ticks.ToString();
            // 30 支付宝 is the shop's seeded online payment (db/z027_mycenter_shop.sql): the test leaves it as it is
            Callback(c, list, "Del|41$|1");
            string page = c.Get(edit);
            Assert.Contains("<option value=\"30\">支付宝</option>", page);
            Assert.Contains("<option value=\"41\">微信扫码支付</option>", page);

            Assert.Equal("ok", c.Post(edit + "?act=add", Form("ddlPayTypes", "41", "txtPayTypeName", "微信" + n, "rblTransactionType", "2")));
            // Code 30 already exists, so adding it again is refused whatever name it is given.
            Assert.Contains("已经存在", c.Post(edit + "?act=add", Form("ddlPayTypes", "30", "txtPayTypeName", "支付宝", "rblTransactionType", "2")));
            Assert.Equal("01|支付方式名称不能为空!", c.Post(edit + "?act=add", Form("ddlPayTypes", "30", "txtPayTypeName", "", "rblTransactionType", "2")));

            Assert.Contains("value=\"微信" + n + "\"", c.Get(edit + "?paytypeCode=41"));
            Assert.Equal("ok", c.Post(edit + "?act=update", Form("hfKey", "41", "ddlPayTypes", "41", "txtPayTypeName", "微信支付" + n, "rblTransactionType", "1")));
            // Switching 41 to code 30 in an update hits the same duplicate rule as adding does.
            Assert.Contains("已经存在", c.Post(edit + "?act=update", Form("hfKey", "41", "ddlPayTypes", "30", "txtPayTypeName", "x", "rblTransactionType", "1")));
            // Codes and indexes pair up by position: 41 gets 0 and 30 gets 5, so 41 must come
            // first in the rows checked below.
            Assert.Equal("ok", c.Post(list + "?act=updateOrderIndex", Form("txtPayTypeCode", "41,30", "txtOrderIndex", "0,5")));
            string rows = Callback(c, list, "PageTo||1");
            Assert.True(rows.IndexOf("微信支付" + n) < rows.IndexOf("支付宝"), rows);
            Assert.Contains("担保交易", rows);

            Assert.Contains("删除成功", Callback(c, list, "Del|41$|1"));
            // The second delete of the same key finds no row and reports failure instead of
            // success.
            Assert.Contains("删除失败", Callback(c, list, "Del|41$|1"));
            // Two keys in one Del callback are refused with the one-at-a-time message.
            Assert.Contains("每次只能选中一项进行删除", Callback(c, list, "Del|30,41$|1"));
            Assert.DoesNotContain("微信支付" + n, Callback(c, list, "PageTo||1"));
        }

        /// <summary>
        /// Saves invalid and then valid image-size settings and reads them back from the form, then
        /// saves the member agreement and reads it from both the admin page and the public page.
        /// </summary>
        [Fact]
        public void Article_image_and_member_agreement_settings_saved_and_shown()
        {
            var c = Admin();
            string images = "/shop/admin/basic/articleimage_config.aspx";
            Assert.Equal("01|“小图尺寸”不能为空！", c.Post(images + "?act=save", Form("txtArticleImageSSize", "", "txtArticleImageMSize", "400×300", "txtArticleImageLSize", "800×600")));
            // The size must use the × sign: "400x300" with a Latin x is refused as not matching,
            // while the same numbers with × pass in the next post.
            Assert.Equal("01|“中图尺寸”不符合要求！", c.Post(images + "?act=save", Form("txtArticleImageSSize", "120×90", "txtArticleImageMSize", "400x300", "txtArticleImageLSize", "800×600")));
            Assert.Equal("ok", c.Post(images + "?act=save", Form("txtArticleImageSSize", "120×90", "txtArticleImageMSize", "400×300", "txtArticleImageLSize", "800×600",
                "ddlArticleImageWatermarkEnabled", "1", "ddlArticleImageWatermarkType", "1", "txtArticleImageWatermarkText", "商城", "ddlArticleImageWatermarkTextSize", "16",
                "txtArticleImageWatermarkTextColor", "", "ddlArticleImageWatermarkFontFamily", "Arial", "ddlArticleImageWatermarkPosition", "9", "ddlArticleImageWatermarkOpacity", "50")));
            string page = c.Get(images);
            Assert.Contains("value=\"120×90\"", page);
            // The watermark text colour was posted empty, yet the form shows #000000.
            Assert.Contains("value=\"#000000\"", page);
            Assert.Contains("<option selected=\"selected\" value=\"9\">", page);

            string text = "会员须遵守本商城的规则 " + DateTime.Now.Ticks;
            Assert.Equal("ok", c.Post("/shop/admin/basic/member_agreement.aspx?act=save", Form("txtContent", text)));
            Assert.Contains(text, c.Get("/shop/admin/basic/member_agreement.aspx"));
            // A new client that is not signed in reads the public agreement page, which shows that
            // the saved text reaches the front.
            Assert.Contains(text, new SiteClient().Get("/shop/member_agreement.aspx"));
        }

        /// <summary>
        /// Refuses a text file, uploads a PNG that the page serves under one fixed file name,
        /// fetches that file, then deletes it through ?act=deleteImage.
        /// </summary>
        [Fact]
        public void Microshop_qrcode_uploaded_shown_and_deleted_and_a_text_file_refused()
        {
            var c = Admin();
            string path = "/shop/admin/basic/microshop_qrcode_config.aspx";
            Assert.Contains("文件格式无效！", c.Upload(path, "Button1", "upFileObj", "qr.txt", new byte[] { 65 }));
            Assert.Contains("二维码设置成功", c.Upload(path, "Button1", "upFileObj", "qr.png", Png()));
            Assert.Contains("/shop/images/microshop_qrcode_image.png", c.Get(path));
            // Status holds the HTTP status of the last request, so the image file itself must
            // answer 200.
            c.Get("/shop/images/microshop_qrcode_image.png");
            Assert.Equal(HttpStatusCode.OK, c.Status);
            c.Get(path + "?act=deleteImage");
            Assert.DoesNotContain("microshop_qrcode_image.png", c.Get(path));
        }

        /// <summary>
        /// Import only: applying a template moves the shop's folders, which IIS answers by restarting the application;
        /// Mono's running site then fails to compile the shop's user controls again until it is restarted.
        /// </summary>
        [Fact]
        public void Site_template_imported_and_a_switch_to_the_current_or_an_outside_one_refused()
        {
            // The template is written straight into shop/temptemplates under the site root, where
            // the import page lists it as a checkbox value; its only file is a default.aspx
            // carrying the code.
            var c = Admin();
            string code = "t" + DateTime.Now.Ticks, folder = Path.Combine(SiteRoot(), "shop", "temptemplates", code);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "default.aspx"), "<html><body>" + code + "</body></html>");

            string import = "/shop/admin/basic/sitetemplate_import.aspx", change = "/shop/admin/basic/sitetemplate_change.aspx";
            Assert.Contains("value=\"" + code + "\"", c.Get(import));
            Assert.Equal("01|请选择要校验的模板！", c.Post(import + "?act=check", Form("ckb_dataItem", "")));
            Assert.Equal("ok", c.Post(import + "?act=check", Form("ckb_dataItem", code)));
            // The import answers "ok|1" for the one template selected.
            Assert.Equal("ok|1", c.Post(import + "?act=import", Form("ckb_dataItem", code)));
            // Once the template is imported, the check refuses the same code, and its files must
            // now be under shop/templates.
            Assert.Contains("01|系统中已存在模板：" + code, c.Post(import + "?act=check", Form("ckb_dataItem", code)));
            Assert.Contains("<td>" + code + "</td><td>成功</td>", c.Get("/shop/admin/basic/sitetemplate_importlog.aspx"));
            Assert.True(File.Exists(Path.Combine(SiteRoot(), "shop", "templates", code, "default.aspx")));

            Assert.Contains("value=\"" + code + "\"", c.Get(change));
            // "standard" is the template the site is running, so applying it is refused.
            Assert.Equal("要应用的模板不能与系统当前使用的模板相同！", c.Post(change + "?act=apply", Form("template", "standard")));
            // A relative name that leads out of the templates folder gets the same reply as an
            // empty value, as if nothing were selected.
            Assert.Equal("请选择要应用的模板！", c.Post(change + "?act=apply", Form("template", "../" + code)));
            Assert.Equal("请选择要应用的模板！", c.Post(change + "?act=apply", Form("template", "")));
        }

        /// <summary>
        /// Checks an upload in one postback and imports from the checked page in a second one, so
        /// the import depends on the state the check left in that page.
        /// </summary>
        [Fact]
        public void Products_imported_from_excel_with_the_import_log()
        {
            var c = Admin();
            string path = "/shop/admin/commodity/product_import2.aspx", n = DateTime.Now.Ticks.ToString();
            // These are the column captions of the import sheet: category, brand, name, price,
            // weight, stock and minimum order quantity.
            string[] header = { "所属分类", "商品品牌", "商品名称", "售价", "重量", "库存数量", "起售数量" };
            Assert.Contains("文件格式错误", c.Upload(path, "btnCheckData", "fuFile", "goods.txt", new byte[] { 65 }));
            // Row numbers count the header as row 1, so the first data row is row 2; one unknown
            // category fails the whole check.
            Assert.Contains("校验未通过：第 2 行：系统中不存在分类“无此分类”", c.Upload(path, "btnCheckData", "fuFile", "goods.xlsx",
                SiteClient.Xlsx(header, new[] { "无此分类", "品牌" + n, "毛巾" + n, "9.9", "100", "10", "1" }, new[] { "T恤", "品牌" + n, "浴巾" + n, "19.9", "300", "5", "1" })));

            // Both rows now use the existing category T恤, and the second leaves the minimum
            // quantity empty, which still passes.
            string checkedPage = c.Upload(path, "btnCheckData", "fuFile", "goods.xlsx",
                SiteClient.Xlsx(header, new[] { "T恤", "品牌" + n, "毛巾" + n, "9.9", "100", "10", "1" }, new[] { "T恤", "品牌" + n, "浴巾" + n, "19.9", "300", "5", "" }));
            Assert.Contains("数据校验通过！", checkedPage);
            // Posts the checked page back with the import button instead of uploading again, and
            // both rows must be imported.
            string imported = c.PostBack(path, checkedPage, Form("btnSubmit", "导入"));
            Assert.Contains("导入完毕！共 2 条记录， 全部导入成功！", imported);
        }

        /// <summary>
        /// Creates a tag, finds its ID in the list, assigns products 1 and 2 to it and removes them
        /// again.
        /// </summary>
        [Fact]
        public void Tag_products_added_and_removed()
        {
            var c = Admin();
            string n = DateTime.Now.Ticks.ToString();
            Assert.Equal("ok", c.Post("/shop/admin/commodity/producttag_edit.aspx?act=add", Form("txtTagName", "推荐" + n)));
            // The ID is taken from the link whose text is this run's tag name; if nothing matches,
            // tagID stays empty and the requests after it fail.
            string tagID = Regex.Match(Callback(c, "/shop/admin/commodity/producttag_editlist.aspx", "PageTo||1"), @"tagID=(\d+)"">推荐" + n).Groups[1].Value;
            string take = "/shop/admin/commodity/producttag_takeproducts.aspx?tagID=" + tagID;
            Assert.Contains("纯棉T恤", Callback(c, take, "PageTo||1"));
            Assert.Equal("01|请选择要添加的项目!", c.Post(take + "&act=add", Form("tagID", tagID, "keyString", "")));
            Assert.Equal("ok", c.Post(take + "&act=add", Form("tagID", tagID, "keyString", "1,2")));
            // Removing 2 alone succeeds once; removing 1 and 2 then counts 1 as done and 2 as
            // failed, because 2 is no longer on the tag.
            Assert.Contains("更新成功 1 条，失败 0 条", Callback(c, take, "Remove|2$|1"));
            Assert.Contains("更新成功 1 条，失败 1 条", Callback(c, take, "Remove|1,2$|1"));
            // For an ID that no tag has, the page reports the tag as missing.
            Assert.Contains("的标签不存在", c.Get("/shop/admin/commodity/producttag_takeproducts.aspx?tagID=999999"));
        }

        [Fact]
        public void Sale_image_uploaded_and_a_text_file_refused()
        {
            var c = Admin();
            string path = "/shop/admin/commodity/product_edit_upload_saleimage.aspx";
            Assert.Contains("文件格式错误!", c.Upload(path, "btnUpload", "upFileObj", "sale.txt", new byte[] { 65 }));
            string page = c.Upload(path, "btnUpload", "upFileObj", "sale.png", Png());
            // The page calls onUploaded with the stored name, digits followed by .png; the
            // NotEqual check makes sure the pattern matched before the file is fetched.
            string file = Regex.Match(page, @"onUploaded\('([0-9]+\.png)'\)").Groups[1].Value;
            Assert.NotEqual("", file);
            c.Get("/shop/images/product/promotionImages/" + file);
            Assert.Equal(HttpStatusCode.OK, c.Status);
        }

        [Fact]
        public void A_flash_sale_keeps_the_name_typed_for_it()
        {
            var c = Admin();
            string name = "整点抢" + DateTime.Now.Ticks;
            // The slot is a fixed base plus the current second count modulo 1,000,000, taken as
            // hours; for example, a count ending in 345678 gives the base plus 345678 hours. A
            // product may hold only one flash sale in a period, so a slot that changes every
            // second keeps reruns on product 2 from being refused.
            DateTime slot = new DateTime(2032, 1, 1).AddHours(DateTime.Now.Ticks / TimeSpan.TicksPerSecond % 1000000);
            Assert.Equal("ok", c.Post("/shop/admin/operation/flash_activity_edit.aspx?act=add", Form("txtActivityName", name, "txtProduct_hiddenValue", "2",
                "txtTotalQuantity", "10", "txtPrice", "15.50", "txtLimitQuantity", "1", "txtActivityBeginDate", slot.ToString("yyyy-MM-dd HH:mm"),
                "txtActivityEndDate", slot.AddMinutes(30).ToString("yyyy-MM-dd HH:mm"), "txtActivityDesc", "", "rblActivityStatus", "1")));
            Assert.Contains(name, Callback(c, "/shop/admin/operation/flashsale_activity_editlist.aspx", "PageTo||1"));
        }


        /// <summary>
        /// Returns fixed bytes that the upload pages accept as a PNG.
        /// </summary>
        static byte[] Png()
        {
            return Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNgAAIAAAUAAen63NgAAAAASUVORK5CYII=");
        }

        /// <summary>The running site's root: site/ of the repository the tests are built in.</summary>
        static string SiteRoot()
        {
            // Walks up from the test binaries' folder until a parent holds site/web.config;
            // reaching the top without finding one throws, so the tests must run from inside the
            // repository.
            for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "site", "web.config"))) return Path.Combine(d.FullName, "site");
            throw new DirectoryNotFoundException("site/web.config");
        }
    }
}
