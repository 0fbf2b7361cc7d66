/*
 * Drives the portal's admin pages on a running site over HTTP and checks their answers. It covers
 * channels, articles and their pictures, the plain item lists, basic and image settings,
 * watermarks, and commodities imported from charge items along with their pictures. Each test
 * signs in through the constructor, posts forms built by Form, reads list pages through Callback,
 * and picks row IDs out of the returned HTML with IdOf or ImageIdOf. Charge items are written
 * straight into the database with Scalar before an import, and product IDs are read back the same
 * way. Created names carry the instance's tag, so rows from earlier runs are not matched.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using PRINENOR.Tests;
using PRINENOR.Utils;
using Xunit;

namespace PRINENOR.Modules.Portal.Tests
{
    /// <summary>
    /// 042 门户管理，在运行中的站点上（PRINENOR_SITE_URL）：内容（栏目、文章及其图片）、基础数据、门户商品及其图片。
    /// 商品从收费项目导入，测试先把收费项目写入数据库（tests/TestSupport/yingsmember.config）。
    /// </summary>
    [Trait("site", "1")]
    public class PortalJobsTests
    {
        private const string CM = "/portal/admin/cm/";
        private const string Commodity = "/portal/admin/commodity/";
        /// <summary>
        /// One signed-in client per test instance. Its cookies also carry the session for Upload,
        /// and its Status field holds the HTTP status of the last call.
        /// </summary>
        private readonly SiteClient site = new SiteClient();
        /// <summary>
        /// Six hex characters of a fresh GUID, appended to the names the tests create so they
        /// differ from leftovers of earlier runs. xUnit builds a new instance for each test, so
        /// each test gets its own tag.
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 6);

        public PortalJobsTests()
        {
            // Runs before each test. Signing in must succeed, or the test fails here before any
            // admin page is requested.
            WebContext.Use();
            Assert.True(site.SignIn());
        }

        private static Dictionary<string, string> Form(params string[] pairs)
        {
            var form = new Dictionary<string, string>();
            // Pairs run name, value, name, value: Form("a","1","b","2") gives {a:1, b:2}. An odd
            // count throws IndexOutOfRangeException at the last name, and a repeated name keeps
            // its later value.
            for (int i = 0; i < pairs.Length; i += 2) form[pairs[i]] = pairs[i + 1];
            return form;
        }

        // 列表页的无刷新回调（doCallBack）：参数“动作|ID列表$索引|页码”
        private string Callback(string path, string arg)
        {
            // The page is fetched first so PostBack can copy its state fields; the argument goes
            // in __CALLBACKPARAM with __Page as target. "PageTo||1" asks for page 1 with no IDs;
            // "Del|12,13$0|1" deletes rows 12 and 13 and answers with page 1.
            string page = site.Get(path);
            return site.PostBack(path, page, Form("__CALLBACKID", "__Page", "__CALLBACKPARAM", arg));
        }

        // 列表中名称为 name 的行的ID（名称前一列；名称可带编辑链接）
        private static string IdOf(string list, string name)
        {
            // The name must sit in the cell right after a numeric cell, with or without one link
            // round it: <td>17</td><td><a href="x">abc</a></td> gives 17 for abc. The name is
            // escaped so characters such as . or ( match literally. The first matching row wins,
            // and a miss fails the test with the whole list in the message.
            Match m = Regex.Match(list, "<td>(\\d+)</td><td>(?:<a [^>]*>)?" + Regex.Escape(name) + "(?:</a>)?</td>");
            Assert.True(m.Success, name + " not in " + list);
            return m.Groups[1].Value;
        }

        // 商品图片列表中文件名为 name 的图片的ID（其勾选框 ckbImage 的值）
        private static string ImageIdOf(string list, string name)
        {
            // Takes the checkbox value just before the image cell whose alt is the file name:
            // value="5" /></td><td><img src="s" alt="f.png" gives 5 for f.png.
            Match m = Regex.Match(list, "value=\"(\\d+)\" /></td><td><img [^>]*alt=\"" + Regex.Escape(name) + "\"");
            Assert.True(m.Success, name + " not in " + list);
            return m.Groups[1].Value;
        }

        private string AddChannel(string name, string parentID)
        {
            // Adds a channel under parentID ("0" for the top level), then finds its new ID on page
            // 1 of the channel list. The channel must appear on that page, or IdOf fails.
            Assert.Equal("ok", site.Post(CM + "ArticleCategory_Edit.aspx?act=add", Form("txtCategoryName", name, "ddlCategories", parentID)));
            return IdOf(Callback(CM + "ArticleCategory_EditList.aspx", "PageTo||1"), name);
        }

        // 以文件表单提交上传页（或上传处理程序）
        private string Upload(string path, string field, string fileName, string contentType, byte[] data, Dictionary<string, string> fields)
        {
            // Each plain field becomes its own part, and the file is added last under field with
            // the given name and content type.
            var content = new MultipartFormDataContent();
            foreach (var f in fields) content.Add(new StringContent(f.Value), f.Key);
            var file = new ByteArrayContent(data);
            file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentType);
            content.Add(file, field, fileName);
            // A separate HttpClient shares site.Cookies, so the signed-in session goes with the
            // upload. The status is copied into site.Status so tests check it as they do for site
            // calls, and .Result blocks until the answer arrives.
            var http = new HttpClient(new HttpClientHandler { CookieContainer = site.Cookies });
            HttpResponseMessage r = http.PostAsync(SiteClient.BaseUrl + path, content).Result;
            site.Status = r.StatusCode;
            return r.Content.ReadAsStringAsync().Result;
        }

        private string UploadPage(string path, string fileName, byte[] data)
        {
            // The upload page is loaded first to copy its hidden WebForms fields. Each value is
            // HTML-decoded because the page encodes it inside the attribute; a field the page
            // lacks is not sent.
            string page = site.Get(path);
            // Sending Button1 with its caption makes the post count as that button's click.
            var fields = new Dictionary<string, string> { { "Button1", "上传" } };
            foreach (string name in new[] { "__VIEWSTATE", "__VIEWSTATEGENERATOR", "__EVENTVALIDATION" })
            {
                Match m = Regex.Match(page, "id=\"" + name + "\" value=\"([^\"]*)\"");
                if (m.Success) fields[name] = WebUtility.HtmlDecode(m.Groups[1].Value);
            }
            // The file is always labelled image/png, whatever its name or bytes, including the
            // text file in UploadHandler_RefusesOtherFileTypes.
            return Upload(path, "upFileObj", fileName, "image/png", data, fields);
        }

        // 一张 24×16 的 PNG 图片
        private static byte[] Png()
        {
            // Encodes a new 24×16 bitmap as PNG bytes in memory. The same bytes are also uploaded
            // under .jpg and .gif names.
            using (var bmp = new System.Drawing.Bitmap(24, 16))
            using (var ms = new System.IO.MemoryStream())
            {
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                return ms.ToArray();
            }
        }

        private static object Scalar(string sql, params string[] values)
        {
            var parms = new List<System.Data.SqlClient.SqlParameter>();
            // Values become VarChar parameters named by position: the first is @p0, the second
            // @p1, and the SQL must use those names. Numeric IDs are joined into the text only
            // after int.Parse, which lets through nothing but an integer. Inserts go through here
            // too, with the result left unused.
            for (int i = 0; i < values.Length; i++) parms.Add(SQLHelper.MakeInParam("@p" + i, SqlDbType.VarChar, values[i]));
            return SQLHelper.ExecuteScalar(Core.Config.DBConfig.ConnectionString, CommandType.Text, sql, parms.ToArray());
        }

        // 收费项目（商品导入的来源）
        private void NewChargeItem(string code, string name)
        {
            // Only the code and name vary; every other column gets a fixed value. The import tests
            // then pass the code in keyString, and products are found again by that code.
            Scalar("INSERT INTO va_ChargeItems(Item_Code,Item_Name,Item_Type,Input_Code,Unit,Price,Purchase_Price,Item_Image,Create_Date,Category_Code," +
                   "Commision_XS,Min_Level_Number,Max_Level_Number,Member_Discount,Member_Price,Status,Item_Desc,Stars,Order_Count,Comment_Count," +
                   "Haoping_Count,Chaping_Count,Share_Count,Shop_Code) VALUES(@p0,@p1,'1','',N'次',98,0,'',GETDATE(),'',0,0,0,1,98,'1','',5,0,0,0,0,0,'000')", code, name);
        }

        [Fact]
        public void Content_ChannelsArticlesAndPictures()
        {
            // news is a top-level channel and sub sits under it; sub is then renamed under the
            // same parent.
            string news = AddChannel("新闻" + tag, "0");
            string sub = AddChannel("子栏目" + tag, news);
            Assert.Equal("ok", site.Post(CM + "ArticleCategory_Edit.aspx?act=update", Form("hfKey", sub, "txtCategoryName", "行业" + tag, "ddlCategories", news)));

            // The upload page answers with a script calling onUploaded('path'). The captured path
            // is what the article form stores in txtArticleImage.
            string picture = Regex.Match(UploadPage(CM + "article_edit_uploadpic.aspx", "a.png", Png()), "onUploaded\\('([^']+)'\\)").Groups[1].Value;
            Assert.EndsWith(".png", picture);

            string edit = CM + "article_edit.aspx";
            Assert.Equal("ok", site.Post(edit + "?act=add", Form("ddlCategories", sub, "txtTitle", "标题一" + tag, "txtContent", "<p>正文</p>", "txtArticleImage", picture, "rblStatus", "1")));
            Assert.Equal("ok", site.Post(edit + "?act=add", Form("ddlCategories", news, "txtTitle", "标题二" + tag, "rblStatus", "1")));
            // An empty title is refused with an answer starting with code 01 and naming the field.
            Assert.Equal("01|[文章标题]该项不能为空!", site.Post(edit + "?act=add", Form("ddlCategories", news, "txtTitle", "", "rblStatus", "1")));

            // 非末级栏目列出其下各级栏目的文章
            string list = Callback(CM + "article_editlist.aspx?categoryID=" + news, "PageTo||1");
            // Both IDs come from the news list, which shows the first article even though it was
            // filed under sub.
            string first = IdOf(list, "标题一" + tag), second = IdOf(list, "标题二" + tag);
            Assert.Equal("ok", site.Post(edit + "?act=update", Form("hfKey", first, "ddlCategories", sub, "txtTitle", "标题一改" + tag, "txtArticleImage", picture)));
            Assert.Contains("value=\"标题一改" + tag + "\"", site.Get(edit + "?articleID=" + first));

            // Releasing both at once answers with the count of rows updated, 2 here. The status=2
            // list of sub then shows the renamed article.
            Assert.Contains("更新成功 2 条", Callback(CM + "article_editlist.aspx", "Release|" + first + "," + second + "$0|1"));
            Assert.Contains("标题一改" + tag, Callback(CM + "article_editlist.aspx?status=2&categoryID=" + sub, "PageTo||1"));

            // Removing the picture is a plain GET answered by a redirect (302 Found). Afterwards
            // the edit page no longer holds the picture path.
            site.Get(edit + "?act=deleteImage&articleID=" + first);
            Assert.Equal(HttpStatusCode.Found, site.Status);
            Assert.DoesNotContain(picture, site.Get(edit + "?articleID=" + first));

            // Articles go first, since a channel that still has articles cannot be deleted (see
            // ChannelTree_Rules). sub is deleted only once both articles are gone, and news itself
            // stays.
            Assert.Contains("删除成功 2 条", Callback(CM + "article_editlist.aspx", "Del|" + first + "," + second + "$0|1"));
            Assert.Contains("删除成功", Callback(CM + "ArticleCategory_EditList.aspx", "Del|" + sub + "$0|1"));
            Assert.DoesNotContain("行业" + tag, Callback(CM + "ArticleCategory_EditList.aspx", "PageTo||1"));
        }

        [Fact]
        public void CmLists_AddTwoOpenOneDeleteOne()
        {
            // 列表、其编辑页读的主键、名称字段；分类下的一项放在上一个列表留下的分类里
            string[][] lists = { new[] { "adzonecategory", "categoryID", "txtCategoryName" }, new[] { "adzone", "zoneID", "txtAdZoneName" },
                new[] { "friendlinkcategory", "categoryID", "txtCategoryName" }, new[] { "friendlinkitem", "linkItemID", "txtLinkItemName" },
                new[] { "teachercategory", "categoryID", "txtCategoryName" }, new[] { "teacher", "teacherID", "txtTeacherName" } };
            // Null for the first list, then the ID kept from the previous list. For example,
            // adzone items go into the adzone category just made. Every form carries the same
            // category and link URL fields, so one form shape serves all six pages.
            string category = null;
            foreach (string[] l in lists)
            {
                // The list path carries the prefix and the edit path does not, because list rows
                // link to the edit page by the bare name checked below.
                string list = CM + l[0] + "_editlist.aspx", edit = l[0] + "_edit.aspx", first = l[0] + "一" + tag, second = l[0] + "二" + tag;
                foreach (string name in new[] { first, second })
                    Assert.Equal("ok", site.Post(CM + edit + "?act=add", Form(l[2], name, "ddlCategories", category, "txtLinkItemURL", "http://example.com/")));
                string rows = Callback(list, "PageTo||1");
                // first is kept and opened by the key name l[1]; second is deleted and must drop
                // out of the list.
                string kept = IdOf(rows, first), gone = IdOf(rows, second);
                Assert.Contains("<a href=\"" + edit + "?" + l[1] + "=" + kept + "\">" + first + "</a>", rows);
                Assert.Contains("value=\"" + first + "\"", site.Get(CM + edit + "?" + l[1] + "=" + kept));
                Assert.Contains("删除成功", Callback(list, "Del|" + gone + "$0|1"));
                Assert.DoesNotContain(second, Callback(list, "PageTo||1"));
                category = kept;
            }
        }

        [Fact]
        public void Teacher_UpdateSavesChosenCategory()
        {
            // Two categories let the update move the teacher from the first to the second.
            var categories = new List<string>();
            foreach (string name in new[] { "甲组" + tag, "乙组" + tag })
            {
                Assert.Equal("ok", site.Post(CM + "teachercategory_edit.aspx?act=add", Form("txtCategoryName", name)));
                categories.Add(IdOf(Callback(CM + "teachercategory_editlist.aspx", "PageTo||1"), name));
            }
            Assert.Equal("ok", site.Post(CM + "teacher_edit.aspx?act=add", Form("txtTeacherName", "教师" + tag, "ddlCategories", categories[0])));
            string teacher = IdOf(Callback(CM + "teacher_editlist.aspx", "PageTo||1"), "教师" + tag);
            // The name stays the same so the row can still be found by it. The row must then show
            // the second category's ID in the column after the name.
            Assert.Equal("ok", site.Post(CM + "teacher_edit.aspx?act=update", Form("hfKey", teacher, "txtTeacherName", "教师" + tag, "ddlCategories", categories[1])));
            Assert.Contains(">教师" + tag + "</a></td><td>" + categories[1] + "</td>", Callback(CM + "teacher_editlist.aspx", "PageTo||1"));
        }

        [Fact]
        public void Content_PictureWatermarkedWithText()
        {
            string images = "/portal/admin/basic/articleimage_config.aspx?act=save";
            // Switches on a text watermark. The same dictionary is sent again in finally with only
            // the enabled flag set to 0, so every other setting matches and the site is not left
            // watermarking pictures for later tests.
            var config = Form("txtArticleImageSSize", "120×90", "txtArticleImageMSize", "400×300", "txtArticleImageLSize", "800×600",
                "ddlArticleImageWatermarkEnabled", "1", "ddlArticleImageWatermarkType", "1", "txtArticleImageWatermarkText", "PRN", "ddlArticleImageWatermarkTextSize", "14",
                "txtArticleImageWatermarkTextColor", "#ffffff", "ddlArticleImageWatermarkFontFamily", "sans-serif", "ddlArticleImageWatermarkPosition", "5", "ddlArticleImageWatermarkOpacity", "50");
            Assert.Equal("ok", site.Post(images, config));
            try
            {
                // the watermarked copies are read back from the src folder (libgdiplus takes the path as joined)
                string answer = UploadPage(CM + "article_edit_uploadpic.aspx", "w.png", Png());
                // Success means only that a .png path comes back; the picture itself is not
                // inspected.
                Assert.Matches("onUploaded\\('[^']+\\.png'\\)", answer);
            }
            finally
            {
                config["ddlArticleImageWatermarkEnabled"] = "0";
                Assert.Equal("ok", site.Post(images, config));
            }
        }

        [Fact]
        public void ProductWatermark_SavedImageKeptUntilTheSettingsNameTheNewOne()
        {
            string images = "/portal/admin/basic/productimage_config.aspx?act=save", upload = "/portal/admin/basic/productimage_config_uploadwatermarkimage.aspx";
            var config = Form("txtProductImageSSize", "120×90", "txtProductImageMSize", "400×300", "txtProductImageLSize", "800×600",
                "ddlProductImageWatermarkEnabled", "0", "ddlProductImageWatermarkType", "2", "txtProductImageWatermarkText", "", "txtProductImageWatermarkSrcImage", "watermark.gif",
                "ddlProductImageWatermarkTextSize", "14", "txtProductImageWatermarkTextColor", "#000000", "ddlProductImageWatermarkFontFamily", "sans-serif", "ddlProductImageWatermarkPosition", "4", "ddlProductImageWatermarkOpacity", "50");
            // The uploaded watermark is stored as "watermark" plus the upload's own extension:
            // w.gif becomes watermark.gif, and w.png later becomes watermark.png.
            Assert.Contains("onUploaded('watermark.gif')", UploadPage(upload, "w.gif", Png()));
            Assert.Equal("ok", site.Post(images, config));
            // a new picture uploaded and the settings left unsaved: the one they name stays
            Assert.Contains("onUploaded('watermark.png')", UploadPage(upload, "w.png", Png()));
            // The settings still name watermark.gif, so that file must still be served (200 OK)
            // after the png upload.
            site.Get("/resources/portal/product/watermark/watermark.gif");
            Assert.Equal(HttpStatusCode.OK, site.Status);
            config["txtProductImageWatermarkSrcImage"] = "watermark.png";
            Assert.Equal("ok", site.Post(images, config));
            // Once the settings name watermark.png, the old gif is gone (404 Not Found). The order
            // of these steps is what the test checks.
            site.Get("/resources/portal/product/watermark/watermark.gif");
            Assert.Equal(HttpStatusCode.NotFound, site.Status);
        }

        [Fact]
        public void BasicData_SettingsSavedAndShown()
        {
            string config = "/portal/admin/basic/system_config.aspx";
            // Saved values are checked as input values on the reloaded settings page.
            Assert.Equal("ok", site.Post(config + "?act=save", Form("txtPortalName", "门户" + tag, "txtPortalPhone", "400-" + tag, "ddlProductDataFrom", "1", "ddlMemberEnabled", "1")));
            string page = site.Get(config);
            Assert.Contains("value=\"门户" + tag + "\"", page);
            Assert.Contains("value=\"400-" + tag + "\"", page);

            string images = "/portal/admin/basic/articleimage_config.aspx?act=save";
            // Sizes use the × sign. An empty small size is refused, and 400x300 with a Latin x is
            // refused as not matching, while 120×90 passes.
            Assert.Equal("01|“小图尺寸”不能为空！", site.Post(images, Form("txtArticleImageSSize", "", "txtArticleImageMSize", "400×300", "txtArticleImageLSize", "800×600")));
            Assert.Equal("01|“中图尺寸”不符合要求！", site.Post(images, Form("txtArticleImageSSize", "120×90", "txtArticleImageMSize", "400x300", "txtArticleImageLSize", "800×600")));
            // A full form with the watermark switched off saves, and the small size then shows on
            // the settings page.
            Assert.Equal("ok", site.Post(images, Form("txtArticleImageSSize", "120×90", "txtArticleImageMSize", "400×300", "txtArticleImageLSize", "800×600",
                "ddlArticleImageWatermarkEnabled", "0", "ddlArticleImageWatermarkType", "1", "ddlArticleImageWatermarkTextSize", "14",
                "ddlArticleImageWatermarkFontFamily", "sans-serif", "ddlArticleImageWatermarkPosition", "4", "ddlArticleImageWatermarkOpacity", "50")));
            Assert.Contains("value=\"120×90\"", site.Get("/portal/admin/basic/articleimage_config.aspx"));
        }

        [Fact]
        public void Commodities_ImportedWithPictures()
        {
            // A fresh product category is the import target. takeOption 2 sends the items into
            // targetCategoryID, and the answer ok|2 counts both codes imported.
            Assert.Equal("ok", site.Post(Commodity + "ProductCategory_Edit.aspx?act=add", Form("txtCategoryName", "服务" + tag, "ddlCategories", "0")));
            string category = IdOf(Callback(Commodity + "ProductCategory_EditList.aspx", "PageTo||1"), "服务" + tag);
            NewChargeItem("A" + tag, "护理" + tag);
            NewChargeItem("B" + tag, "造型" + tag);
            Assert.Equal("ok|2", site.Post(Commodity + "product_import1.aspx?act=add", Form("keyString", "A" + tag + ",B" + tag, "takeOption", "2", "targetCategoryID", category)));
            Assert.Contains("<td>护理" + tag + "</td><td>成功</td>", site.Get(Commodity + "product_importlog1.aspx"));
            // The product is looked up by code within that category; its ID then keys the picture
            // pages.
            string product = Scalar("SELECT Product_ID FROM va_Portal_Product WHERE Product_Code=@p0 AND ProductCategory_ID=" + int.Parse(category), "A" + tag).ToString();

            string handler = Commodity + "image_upload/upload.ashx";
            var files = new List<string>();
            foreach (string name in new[] { "a.png", "b.jpg" })
            {
                // The handler answers with text holding "fileName" : "name". The returned names
                // are collected and joined with | into hfUploadedFiles.
                string answer = Upload(handler, "file", name, "image/png", Png(), new Dictionary<string, string> { { "name", name } });
                files.Add(Regex.Match(answer, "\"fileName\" : \"([^\"]+)\"").Groups[1].Value);
            }
            Assert.Equal("ok", site.Post(Commodity + "product_edit_uploadimage.aspx?act=add&productID=" + product, Form("hfKey", product, "hfUploadedFiles", string.Join("|", files))));

            string images = Commodity + "product_image_editlist.aspx?productID=" + product;
            string list = site.Get(images);
            string cover = ImageIdOf(list, files[0]), other = ImageIdOf(list, files[1]);
            // The first picture attached becomes the cover. After setCover on the second,
            // Product_Image1 holds the second file name, and deleting the old cover removes its
            // name from the list.
            Assert.Contains("alt=\"" + files[0] + "\" /></td><td>封面</td>", list);
            Assert.Equal("ok", site.Post(images + "&act=setCover", Form("ckbImage", other)));
            Assert.Equal(files[1], Scalar("SELECT Product_Image1 FROM va_Portal_Product WHERE Product_ID=" + int.Parse(product)));
            Assert.Equal("ok", site.Post(images + "&act=deleteImage", Form("ckbImage", cover)));
            Assert.DoesNotContain(files[0], site.Get(images));
        }

        [Fact]
        public void UploadHandler_RefusesOtherFileTypes()
        {
            string answer = Upload(Commodity + "image_upload/upload.ashx", "file", "notes.txt", "text/plain", new byte[] { 65, 66 }, new Dictionary<string, string> { { "name", "notes.txt" } });
            // The handler refuses a text file with status 500 and a format error. The article
            // upload page refuses it with the same message.
            Assert.Equal(HttpStatusCode.InternalServerError, site.Status);
            Assert.Contains("文件格式错误!", answer);
            Assert.Contains("文件格式错误!", UploadPage(CM + "article_edit_uploadpic.aspx", "notes.txt", new byte[] { 65, 66 }));
        }

        [Fact]
        public void ChannelTree_Rules()
        {
            // root and child form a two-level tree. Three attempts are each refused with their own
            // message: a duplicate name, making root a child of its own child, and deleting root
            // while child exists.
            string root = AddChannel("根" + tag, "0");
            string child = AddChannel("枝" + tag, root);
            Assert.Equal("分类名称“根" + tag + "”已存在！", site.Post(CM + "ArticleCategory_Edit.aspx?act=add", Form("txtCategoryName", "根" + tag, "ddlCategories", "0")));
            Assert.Equal("上级分类不能是该分类自己或其下级分类！", site.Post(CM + "ArticleCategory_Edit.aspx?act=update", Form("hfKey", root, "txtCategoryName", "根" + tag, "ddlCategories", child)));
            Assert.Contains("该分类下有子分类", Callback(CM + "ArticleCategory_EditList.aspx", "Del|" + root + "$0|1"));

            // An article filed in child blocks deleting child too, so both channels remain after
            // this test.
            Assert.Equal("ok", site.Post(CM + "article_edit.aspx?act=add", Form("ddlCategories", child, "txtTitle", "文" + tag, "rblStatus", "1")));
            Assert.Contains("该栏目下有文章", Callback(CM + "ArticleCategory_EditList.aspx", "Del|" + child + "$0|1"));
        }

        [Fact]
        public void CommodityImages_Rules()
        {
            NewChargeItem("C" + tag, "修甲" + tag);
            string import = Commodity + "product_import1.aspx?act=add";
            // takeOption 1 imports without a target category and answers ok|1. A second import of
            // the same code fails for every item, and the log names the existing code. takeOption
            // 2 with an empty target is refused with code 01.
            Assert.Equal("ok|1", site.Post(import, Form("keyString", "C" + tag, "takeOption", "1")));
            Assert.Equal("所有项目均导入失败！", site.Post(import, Form("keyString", "C" + tag, "takeOption", "1")));
            Assert.Contains("商品代码“C" + tag + "”已存在！", site.Get(Commodity + "product_importlog1.aspx"));
            Assert.Equal("01|请选择目标分类!", site.Post(import, Form("keyString", "C" + tag, "takeOption", "2", "targetCategoryID", "")));

            // Found by code alone, since this import had no target category.
            string product = Scalar("SELECT Product_ID FROM va_Portal_Product WHERE Product_Code=@p0", "C" + tag).ToString();
            // A file name that was never uploaded is refused by name.
            Assert.Equal("图片“none.png”不存在，请重新上传！", site.Post(Commodity + "product_edit_uploadimage.aspx?act=add&productID=" + product, Form("hfKey", product, "hfUploadedFiles", "none.png")));
            // Two IDs sent together for the cover are refused, since only one picture may be
            // chosen.
            Assert.Equal("01|只能选择一张图片作为封面！", site.Post(Commodity + "product_image_editlist.aspx?act=setCover&productID=" + product, Form("ckbImage", "1,2")));
        }
    }
}
