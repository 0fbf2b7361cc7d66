/*
 * Drives the shop front's content pages over HTTP, both as an admin and as an anonymous visitor.
 * It covers articles and help, member registration, flash-sale and promotion views, appointments,
 * and the search and price filters of the product list. Each test first creates its own data
 * through admin pages, adding a per-instance random tag to every name so regexes over the admin
 * lists find only rows this run made. It then checks what a fresh visitor client sees. Admin lists
 * are read through Callback, and SMS verification codes are read back from the outbox file that
 * SentCode parses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using PRINENOR.Tests;
using Xunit;

namespace PRINENOR.Modules.Shop.Tests
{
    /// <summary>
    /// The shop front's (044) other pages on the running site: articles and help (the content 042's cm pages write),
    /// a visitor's registration and member centre, the flash-sale and promotion views of what 043 sets up, and a
    /// visitor's appointment at a shop chosen by city.
    /// </summary>
    public class ShopFrontContentTests
    {
        /// <summary>
        /// Six hex characters of a new GUID. xUnit builds a fresh class instance for each test, so
        /// every test gets its own tag and names left by earlier runs never match its regexes.
        /// </summary>
        readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 6);

        /// <summary>
        /// Returns a client signed in with SignIn's default account, and fails the test at once if
        /// the login page does not redirect.
        /// </summary>
        static SiteClient Admin()
        {
            var c = new SiteClient();
            Assert.True(c.SignIn());
            return c;
        }

        /// <summary>
        /// Builds a form from alternating name and value arguments: Form("a","1","b","2") gives
        /// {a:1, b:2}. A repeated name keeps its last value, and an odd count throws on the missing
        /// value.
        /// </summary>
        static Dictionary<string, string> Form(params string[] pairs)
        {
            var form = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2) form[pairs[i]] = pairs[i + 1];
            return form;
        }

        /// <summary>
        /// Fetches the page first so PostBack can copy its view state, then posts the ASP.NET
        /// client-callback fields naming the page itself as target. The returned text is the
        /// callback's answer, which the tests search for list rows or result messages.
        /// </summary>
        static string Callback(SiteClient c, string path, string param = "PageTo||1")
        {
            string page = c.Get(path);
            return c.PostBack(path, page, Form("__CALLBACKID", "__Page", "__CALLBACKPARAM", param));
        }

        /// <summary>
        /// Builds an 11-digit number. Ticks / 10000 is milliseconds, % 100000000 keeps the last
        /// eight digits and D8 pads them, so a count ending in 00012345 gives 13600012345. The
        /// number changes with every millisecond of the clock.
        /// </summary>
        static string NewMobile()
        {
            return "136" + (DateTime.Now.Ticks / 10000 % 100000000).ToString("D8");
        }

        /// <summary>The code the page had the SMS plugin send to the number (the SMS gateway stand-in's outbox).</summary>
        static string SentCode(string mobile)
        {
            // The outbox path comes from PRINENOR_SMS_OUTBOX; otherwise it is a file in RUN_DIR or
            // in a fixed default directory.
            string outbox = Environment.GetEnvironmentVariable("PRINENOR_SMS_OUTBOX")
                ?? (Environment.GetEnvironmentVariable("RUN_DIR") ?? "/tmp/prinenor-pg") + "/sms-outbox.txt";
            // Each line is split on tabs. The last four-field line whose third field is this
            // number is the newest message to it, and its fourth field is the text. A file with no
            // such line makes Last throw.
            string text = System.IO.File.ReadAllLines(outbox).Select(l => l.Split('\t')).Last(f => f.Length == 4 && f[2] == mobile)[3];
            // The last run of six digits in the message is taken as the code.
            return Regex.Matches(text, @"\d{6}").Cast<Match>().Last().Value;
        }

        [Fact]
        public void An_article_written_in_the_cm_admin_shows_in_the_list_the_view_and_help()
        {
            var admin = Admin();
            const string CM = "/portal/admin/cm/";
            Assert.Equal("ok", admin.Post(CM + "ArticleCategory_Edit.aspx?act=add", Form("txtCategoryName", "购物指南" + tag, "ddlCategories", "0")));
            // The category's ID is the cell before its name in the list row, and the optional
            // anchor lets the name be plain or linked. With no match, channel is empty and the
            // later steps fail.
            string channel = Regex.Match(Callback(admin, CM + "ArticleCategory_EditList.aspx"), "<td>(\\d+)</td><td>(?:<a [^>]*>)?购物指南" + tag + "(?:</a>)?</td>").Groups[1].Value;
            // Two articles go into the category. The first has content to look for on the view and
            // help pages. The second is never released below, so the visitor list must leave it
            // out.
            Assert.Equal("ok", admin.Post(CM + "article_edit.aspx?act=add", Form("ddlCategories", channel, "txtTitle", "如何下单" + tag, "txtContent", "<p>先加入购物车" + tag + "</p>", "rblStatus", "1")));
            Assert.Equal("ok", admin.Post(CM + "article_edit.aspx?act=add", Form("ddlCategories", channel, "txtTitle", "草稿" + tag, "rblStatus", "1")));
            string list = Callback(admin, CM + "article_editlist.aspx?categoryID=" + channel);
            string id = Regex.Match(list, "<td>(\\d+)</td><td>(?:<a [^>]*>)?如何下单" + tag + "(?:</a>)?</td>").Groups[1].Value;
            // Releases only the first article through the list's callback, and the answer must
            // report exactly one row updated.
            Assert.Contains("更新成功 1 条", Callback(admin, CM + "article_editlist.aspx", "Release|" + id + "$0|1"));

            // A new client with no cookies sees the site as an anonymous visitor.
            var visitor = new SiteClient();
            string articles = visitor.Get("/shop/article_list.aspx?categoryID=" + channel);
            Assert.Contains("article_view.aspx?articleID=" + id + "\">如何下单" + tag, articles);
            Assert.DoesNotContain("草稿" + tag, articles);
            Assert.Contains("购物指南" + tag, articles);
            Assert.Contains("先加入购物车" + tag, visitor.Get("/shop/article_view.aspx?articleID=" + id));
            // With no articleID, the view answers with nothing but the parameter error text.
            Assert.Equal("参数[articleID]的值无效！", visitor.Get("/shop/article_view.aspx"));

            // The help page given only parentID redirects to a URL that adds an articleID. The
            // test checks the redirect target, not which article it picked.
            visitor.Get("/shop/help.aspx?parentID=0");
            Assert.Contains("/shop/help.aspx?parentID=0&articleID=", visitor.Location);
            // Asked for this article, help shows the category as a heading along with the
            // article's content.
            string help = visitor.Get("/shop/help.aspx?parentID=0&articleID=" + id);
            Assert.Contains("<dt>购物指南" + tag + "</dt>", help);
            Assert.Contains("先加入购物车" + tag, help);
        }

        [Fact]
        public void A_visitor_registers_and_sees_the_member_centre()
        {
            var visitor = new SiteClient();
            // Anonymous, the member centre redirects to the member login.
            visitor.Get("/shop/mycenter.aspx");
            Assert.Equal(HttpStatusCode.Found, visitor.Status);
            Assert.Contains("/shop/member_login.aspx", visitor.Location);
            // The shop's registration page hands over to the member centre's own registration
            // page.
            visitor.Get("/shop/member_reg.aspx");
            Assert.Equal("/mycenter/member_reg.aspx", visitor.Location);

            string mobile = NewMobile(), password = "abc123";
            Assert.Equal("ok", visitor.Post("/mycenter/member_reg.aspx?act=sendMobileVfyCode", Form("txtMobileNo", mobile)));
            string code = SentCode(mobile);
            // reg posts the whole registration form with the code given, so the same form can be
            // tried first with a wrong code and then with the right one.
            Func<string, string> reg = c => visitor.Post("/mycenter/member_reg.aspx?act=reg", Form("txtMemberName", "会员" + tag, "txtPassword", password,
                "txtPasswordConfirm", password, "txtMobileNo", mobile, "txtMobileVerificationCode", c, "hfMemberCreateType", "2"));
            // The wrong code is picked to differ from the sent one: 000000, unless that is the
            // real code, in which case 111111. The page answers with error code 01 and its
            // message.
            Assert.Equal("01|短信验证码无效！", reg(code == "000000" ? "111111" : "000000"));
            // A successful registration answers ok|memberid|sign|timestamp. Those three values
            // sign the visitor in through the login transfer page, with sign URL-escaped so any
            // reserved characters in it reach the page unchanged.
            string[] ok = reg(code).Split('|');
            Assert.Equal("ok", ok[0]);
            visitor.Get("/mycenter/member_logintrans.aspx?memberid=" + ok[1] + "&sign=" + Uri.EscapeDataString(ok[2]) + "&timestamp=" + ok[3]);

            // Once signed in, the shop's member-centre link redirects to the member centre home,
            // and both that page and the shop home show the new member's name.
            visitor.Get("/shop/mycenter.aspx");
            Assert.Equal("/mycenter/default.aspx", visitor.Location);
            Assert.Contains("会员" + tag, visitor.Get("/mycenter/default.aspx"));
            Assert.Contains("会员" + tag, visitor.Get("/shop/default.aspx"));
        }

        [Fact]
        public void A_flash_sale_and_a_promotion_set_up_in_the_admin_show_on_their_view_pages()
        {
            var admin = Admin();
            // A start slot far ahead of now that varies between runs: the clock's whole seconds
            // modulo 1000000 become hours added to the fixed base, so 7200 gives a slot 7200 hours
            // later.
            DateTime slot = new DateTime(2031, 1, 1).AddHours(DateTime.Now.Ticks / TimeSpan.TicksPerSecond % 1000000);
            // An enabled flash sale of product 2: ten in all at 17.70, one per member, for half an
            // hour from the slot.
            var flash = Form("txtProduct_hiddenValue", "2", "txtTotalQuantity", "10", "txtPrice", "17.70", "txtLimitQuantity", "1",
                "txtActivityBeginDate", slot.ToString("yyyy-MM-dd HH:mm"), "txtActivityEndDate", slot.AddMinutes(30).ToString("yyyy-MM-dd HH:mm"), "txtActivityDesc", "限量" + tag, "rblActivityStatus", "1");
            Assert.Equal("ok", admin.Post("/shop/admin/operation/flash_activity_edit.aspx?act=add", flash));
            // The same form is reused for a second, disabled sale an hour after the first, so the
            // two slots never overlap.
            flash["txtActivityBeginDate"] = slot.AddHours(1).ToString("yyyy-MM-dd HH:mm"); flash["txtActivityEndDate"] = slot.AddHours(2).ToString("yyyy-MM-dd HH:mm");
            flash["txtActivityDesc"] = "未开启" + tag; flash["rblActivityStatus"] = "0";
            Assert.Equal("ok", admin.Post("/shop/admin/operation/flash_activity_edit.aspx?act=add", flash));
            string flashList = Callback(admin, "/shop/admin/operation/flashsale_activity_editlist.aspx");
            // Activity IDs are taken from the list's links, made distinct and sorted highest
            // first, and the two newest are kept. ids[0] is then the disabled sale and ids[1] the
            // enabled one, provided no other sale was added in between.
            var ids = Regex.Matches(flashList, @"activityID=(\d+)").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).Distinct().OrderByDescending(i => i).Take(2).ToList();

            var visitor = new SiteClient();
            // The enabled sale's view shows its price, description and product name. The disabled
            // one answers with the not-open message, and an unknown ID with the not-found message.
            string view = visitor.Get("/shop/flashsale_view.aspx?activityID=" + ids[1]);
            Assert.Contains("￥17.70", view);
            Assert.Contains("限量" + tag, view);
            Assert.Contains("帆布袋", view);
            Assert.Contains("抢购活动未开启！", visitor.Get("/shop/flashsale_view.aspx?activityID=" + ids[0]));
            Assert.Contains("该活动不存在或已经删除！", visitor.Get("/shop/flashsale_view.aspx?activityID=999999"));

            string name = "批发九五折" + tag;
            // A type 05 promotion, open from a day before now to a day after, with quantity 500
            // and discount 9.5. The view renders these values in the rule line checked below.
            string added = admin.Post("/shop/admin/operation/promotion_activity_edit_05.aspx?act=add", Form("hfActivityType", "05", "txtActivityName", name,
                "txtActivityBeginDate", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm"), "txtActivityEndDate", DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm"),
                "txtActivityDesc", "", "rblActivityStatus", "1", "txtQuantity", "500", "txtDiscount", "9.5"));
            Assert.StartsWith("ok|", added);
            // The answer is ok| followed by the new activity's ID.
            string id = added.Substring(3);
            string promotion = visitor.Get("/shop/activity_view.aspx?activityID=" + id);
            Assert.Contains(name, promotion);
            Assert.Contains("批发打折", promotion);
            Assert.Contains("购买满 500 件 打 9.5 折", promotion);
            // Disables the promotion again through the list callback, which must report one row
            // updated. The parameter carries the ID on both sides of the $.
            Assert.Contains("更新成功 1 条", Callback(admin, "/shop/admin/operation/promotion_activity_editlist.aspx", "Disable|" + id + "$" + id + "|1"));
            // An unknown ID gets the promotion page's own not-found text, which ends with an ASCII
            // exclamation mark, unlike the flash sale's.
            Assert.Contains("该活动不存在或已经删除!", visitor.Get("/shop/activity_view.aspx?activityID=999999"));
        }

        [Fact]
        public void A_visitor_books_an_appointment_choosing_city_and_shop()
        {
            var admin = Admin();
            // Places shop 001 in city 110100, with province, city and zone sent in code|name form,
            // so the city and shop choice pages below list it. The answer is trimmed before it is
            // compared with ok.
            Assert.Equal("ok", admin.Post("/modules/membershop/basic/shop_edit.aspx?act=update", Form("hfKey", "001", "txtShopName", "总店", "txtShopAddress", "中山路1号",
                "txtShopPhone", "010-2", "txtBusinessHours", "9-21", "txtShopPhoto", "", "province1", "110000|北京市", "city1", "110100|北京市", "zone1", "110101|东城区")).Trim());

            var visitor = new SiteClient();
            // The visitor's path: the city page links to the shop list for that city code, and
            // that list links to the booking page for shop 001.
            Assert.Contains("appointment_select_shop.aspx?cityCode=110100", visitor.Get("/shop/appointment_select_city.aspx"));
            Assert.Contains("appointment.aspx?shopCode=001\">总店", visitor.Get("/shop/appointment_select_shop.aspx?cityCode=110100"));
            Assert.Contains("总店", visitor.Get("/shop/appointment.aspx?shopCode=001"));

            string mobile = NewMobile();
            Assert.Equal("ok", visitor.Post("/shop/appointment.aspx?act=sendmobilevfycode", Form("txtMobileNo", mobile)));
            var booking = Form("hfShopCode", "001", "txtMobileNo", mobile, "txtMobileVerificationCode", SentCode(mobile),
                "txtAppointmentDate", DateTime.Today.AddDays(3).ToString("yyyy-MM-dd"), "txtCustomerRemark", "洗车" + tag);
            string code = booking["txtMobileVerificationCode"];
            // First a wrong code, chosen as in the registration test, then the right code with
            // yesterday's date. Each is refused with an 01 answer before the good booking goes
            // through.
            booking["txtMobileVerificationCode"] = code == "000000" ? "111111" : "000000";
            Assert.Equal("01|手机验证码无效！", visitor.Post("/shop/appointment.aspx?act=save", booking));
            booking["txtMobileVerificationCode"] = code;
            booking["txtAppointmentDate"] = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            Assert.Equal("01|预约日期不能小于当前日期!", visitor.Post("/shop/appointment.aspx?act=save", booking));
            booking["txtAppointmentDate"] = DateTime.Today.AddDays(3).ToString("yyyy-MM-dd");
            Assert.Equal("ok", visitor.Post("/shop/appointment.aspx?act=save", booking));
            // the same number on the same day: 024's booking refuses it, the page answers no "ok"
            Assert.NotEqual("ok", visitor.Post("/shop/appointment.aspx?act=save", booking));
            // The admin's appointment list shows the booking by its mobile number.
            Assert.Contains(mobile, Callback(admin, "/modules/membershop/appointment/service_appointment_editlist.aspx"));
        }

        [Fact]
        public void A_search_keeps_its_keyword_on_the_pager_links()
        {
            var visitor = new SiteClient();
            // Asks for page 2 of a keyword search with RdCnt=100, then follows the pager's link
            // back to page 1.
            string page2 = visitor.Get("/shop/product_search.aspx?keywords=" + WebUtility.UrlEncode("帆布") + "&RdCnt=100&Page=2");
            // The link is an unquoted href ending in Page=1, read up to the next space or >. If
            // nothing matches, the page html becomes the failure message.
            Match back = Regex.Match(page2, "href=([^ >]*Page=1)[ >]");
            Assert.True(back.Success, page2);
            string page1 = visitor.Get(back.Groups[1].Value);
            // Page 1 reached through the link must still be filtered by the keyword: the matching
            // product is listed and the non-matching one is not.
            Assert.Contains("帆布袋", page1);
            Assert.DoesNotContain("纯棉T恤", page1);
        }

        [Fact]
        public void Clearing_the_price_box_drops_the_price_filter()
        {
            var visitor = new SiteClient();
            // Product 2 sells at 25.00, as the payment test's total shows, so minPrice=50 keeps it
            // off this list.
            string path = "/shop/product_list.aspx?categoryID=1&minPrice=50";
            string page = visitor.Get(path);
            Assert.DoesNotContain("帆布袋", page);
            // Posting the filter back with both price boxes empty answers with a redirect. The
            // list it points to no longer filters by price and shows the product again.
            visitor.PostBack(path, page, Form("txtMinPrice", "", "txtMaxPrice", "", "btnSearch", "筛选"));
            Assert.Equal(HttpStatusCode.Found, visitor.Status);
            Assert.Contains("帆布袋", visitor.Get(visitor.Location));
        }
    }
}
