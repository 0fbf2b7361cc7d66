/*
 * Covers the shop admin areas that carry the most state: product types and specs, product images,
 * promotions and flash sales, orders through their states, queries and the site refresh. Several
 * tests act both as admin and, through ShopFrontTests.Member, as the shop member who fills the
 * cart and places orders, then check the effect from the other side. The assembly attribute runs
 * all tests in the assembly one after another, since they share that member's cart and the same
 * product rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using PRINENOR.Tests;
using Xunit;

// the front and admin tests shop with the same member's cart
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PRINENOR.Modules.Shop.Tests
{
    /// <summary>
    /// The shop admin (043, /shop/admin) on the running site, signed in as admin: product types with specs,
    /// promotions and flash sales, orders (list, prepare, ship, finish, close; refund refused), queries, refresh of the menus.
    /// </summary>
    public class ShopAdminTests
    {
        /// <summary>
        /// Each call opens its own session, and the test fails at once if sign-in is refused.
        /// </summary>
        static SiteClient Admin()
        {
            var c = new SiteClient();
            Assert.True(c.SignIn());
            return c;
        }

        /// <summary>A list page's client callback (doCallBack('PageTo||1')): the rendered rows.</summary>
        static string Callback(SiteClient c, string path, string param = "PageTo||1")
        {
            string page = c.Get(path);
            // The page is fetched in the same call, so the callback carries the form state the
            // page just rendered.
            return c.PostBack(path, page, new Dictionary<string, string> { { "__CALLBACKID", "__Page" }, { "__CALLBACKPARAM", param } });
        }

        /// <summary>
        /// Adds a product type and then a spec with two values on it; an empty name, a duplicate
        /// name and an empty value list are refused.
        /// </summary>
        [Fact]
        public void Product_type_with_a_spec_and_its_values()
        {
            var c = Admin();
            string name = "鞋" + DateTime.Now.Ticks;
            Assert.Equal("01|类型名称不能为空!", c.Post("/shop/admin/commodity/producttype_edit.aspx?act=add", new Dictionary<string, string> { { "txtTypeName", "" } }));
            string added = c.Post("/shop/admin/commodity/producttype_edit.aspx?act=add", new Dictionary<string, string> { { "txtTypeName", name }, { "ckbBrands", "1" } });
            Assert.StartsWith("ok|", added);
            // An add answers "ok|" followed by the new type's ID, so "ok|17" yields "17" for the
            // spec posts.
            string typeID = added.Substring(3);
            Assert.Contains("类型名称“" + name + "”已经存在", c.Post("/shop/admin/commodity/producttype_edit.aspx?act=add", new Dictionary<string, string> { { "txtTypeName", name } }));
            Assert.Contains(name, Callback(c, "/shop/admin/commodity/producttype_editlist.aspx"));

            // Values are separated by |, so this spec gets 红 and 蓝; the same dictionary is posted
            // twice to hit the duplicate rule.
            var spec = new Dictionary<string, string> { { "hfProductTypeID", typeID }, { "txtAttributeName", "颜色" }, { "rblAttributeValueType", "1" }, { "txtValues", "红|蓝" } };
            Assert.Equal("ok", c.Post("/shop/admin/commodity/producttype_spec_add.aspx?act=add", spec));
            Assert.Contains("已经存在", c.Post("/shop/admin/commodity/producttype_spec_add.aspx?act=add", spec));
            Assert.Contains("01|规格值不能为空!", c.Post("/shop/admin/commodity/producttype_spec_add.aspx?act=add",
                new Dictionary<string, string> { { "hfProductTypeID", typeID }, { "txtAttributeName", "尺码" }, { "rblAttributeValueType", "1" }, { "txtValues", "" } }));
        }

        [Fact]
        public void Product_image_uploaded_added_listed_and_shown()
        {
            var c = Admin();
            string uploaded;
            // The upload goes to the .ashx handler outside SiteClient but shares its cookie
            // container, so the admin session goes with the multipart request.
            using (var http = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { CookieContainer = c.Cookies }))
            using (var form = new System.Net.Http.MultipartFormDataContent())
            {
                var file = new System.Net.Http.ByteArrayContent(Png());
                file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("image/png");
                // The handler gets the file name both as a "name" field and as the name of the
                // file part.
                form.Add(new System.Net.Http.StringContent("p.png"), "name");
                form.Add(file, "file", "p.png");
                uploaded = http.PostAsync(SiteClient.BaseUrl + "/shop/admin/commodity/product_edit_uploadimage.ashx", form).Result.Content.ReadAsStringAsync().Result;
            }
            // The reply is read as text, and the stored name is taken from its "fileName" entry;
            // it must keep the .png extension.
            string name = Regex.Match(uploaded, "\"fileName\" : \"([^\"]+)\"").Groups[1].Value;
            Assert.EndsWith(".png", name);
            // The stored name is then attached to product 2, and it must appear in that product's
            // image list and as a file in the small-image folder.
            Assert.Equal("ok", c.Post("/shop/admin/commodity/product_edit_uploadimage.aspx?act=add", new Dictionary<string, string> { { "hfKey", "2" }, { "hfUploadedFiles", name } }));
            Assert.Contains(name, c.Get("/shop/admin/commodity/product_image_editlist.aspx?productID=2"));
            Assert.Equal(HttpStatusCode.OK, Status(c, "/shop/images/product/s/" + name));
        }

        static HttpStatusCode Status(SiteClient c, string path)
        {
            c.Get(path);
            return c.Status;
        }

        /// <summary>A 2x2 PNG drawn with System.Drawing.</summary>
        static byte[] Png()
        {
            // Saves the blank bitmap into memory as PNG; both objects are disposed once the bytes
            // are taken.
            using (var bmp = new System.Drawing.Bitmap(2, 2))
            using (var ms = new System.IO.MemoryStream())
            {
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                return ms.ToArray();
            }
        }

        [Fact]
        public void Promotion_discount_applies_at_settle_and_flash_sale_is_added()
        {
            var c = Admin();
            // The promotion runs from a day ago to a day ahead, so it is active when the member
            // settles below.
            string begin = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm"), end = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm");
            string name = "满千九折" + DateTime.Now.Ticks;
            var promotion = new Dictionary<string, string> { { "hfActivityType", "01" }, { "txtActivityName", name }, { "txtActivityBeginDate", begin },
                { "txtActivityEndDate", end }, { "txtActivityDesc", "" }, { "rblActivityStatus", "1" }, { "txtAmount", "1000" }, { "txtDiscount", "9" } };
            Assert.Equal("ok", c.Post("/shop/admin/operation/promotion_activity_edit_01.aspx?act=add", promotion));
            // Ending the promotion at its begin time makes the range empty, and the same add is
            // refused with an 01| message.
            promotion["txtActivityEndDate"] = begin;
            Assert.Contains("01|", c.Post("/shop/admin/operation/promotion_activity_edit_01.aspx?act=add", promotion));
            string id = Regex.Match(Callback(c, "/shop/admin/operation/promotion_activity_editlist.aspx"), @"activityID=(\d+)"">" + name).Groups[1].Value;

            var member = ShopFrontTests.Member();
            member.Get("/shop/shoppingcart.aspx?act=clearCart");
            // Puts 16 units of product 1 in spec 1_2 in the member's cart for the settle page.
            member.Post("/shop/product_addtocart.aspx", new Dictionary<string, string> { { "productID", "1" }, { "quantity", "16" }, { "SKUID", "1_2" } });
            // With a discount of 9 over an amount of 1000, a saving of 104.00 is one tenth of a
            // 1040.00 cart, which is above the threshold.
            Assert.Contains("优惠：￥104.00", member.Get("/shop/settle.aspx"));
            member.Get("/shop/shoppingcart.aspx?act=clearCart");
            // Disables this run's promotion so that it doesn't change prices in other tests; the
            // command names the ID twice.
            Assert.Contains("更新成功 1 条", Callback(c, "/shop/admin/operation/promotion_activity_editlist.aspx", "Disable|" + id + "$" + id + "|1"));

            // The hour offset comes from the current second count modulo 1,000,000, so reruns get
            // different slots, and the second add with the same slot must hit the
            // one-sale-per-period rule.
            DateTime slot = new DateTime(2030, 1, 1).AddHours(DateTime.Now.Ticks / TimeSpan.TicksPerSecond % 1000000);
            var flash = new Dictionary<string, string> { { "txtProduct_hiddenValue", "2" }, { "txtTotalQuantity", "10" }, { "txtPrice", "19.90" }, { "txtLimitQuantity", "1" },
                { "txtActivityBeginDate", slot.ToString("yyyy-MM-dd HH:mm") }, { "txtActivityEndDate", slot.AddMinutes(30).ToString("yyyy-MM-dd HH:mm") }, { "txtActivityDesc", "" }, { "rblActivityStatus", "1" } };
            // the view picks the product from its ?act=getProduct rows (the ID goes into txtProduct_hiddenValue)
            Assert.Contains("?act=getProduct", c.Get("/shop/admin/operation/flash_activity_edit.aspx"));
            // The keyword search returns a row that carries product 2's ID in hfProductID.
            Assert.Contains("name='hfProductID' value='2'", c.Get("/shop/admin/operation/flash_activity_edit.aspx?act=getProduct&keywords=FBD"));
            Assert.Equal("ok", c.Post("/shop/admin/operation/flash_activity_edit.aspx?act=add", flash));
            Assert.Contains("该商品在这段时间内已有抢购活动", c.Post("/shop/admin/operation/flash_activity_edit.aspx?act=add", flash));
            Assert.Contains("19.90", Callback(c, "/shop/admin/operation/flashsale_activity_editlist.aspx"));
        }

        [Fact]
        public void Navigation_menu_items_are_listed()
        {
            // the list sorts by Site_Type, a column the nav items' table must hold
            Assert.Contains("/shop/default.aspx", Callback(Admin(), "/shop/admin/cm/navmenuitem_editlist.aspx"));
        }

        /// <summary>
        /// A member buys the sale's per-member limit, the public view then counts it, and the stock
        /// left is too low for another purchase of two.
        /// </summary>
        [Fact]
        public void A_flash_sale_order_counts_toward_the_activitys_total()
        {
            var c = Admin();
            // a sale open now on product 1 (with specs): 3 in all, 2 a member
            var flash = new Dictionary<string, string> { { "txtProduct_hiddenValue", "1" }, { "txtTotalQuantity", "3" }, { "txtPrice", "9.90" }, { "txtLimitQuantity", "2" },
                { "txtActivityBeginDate", DateTime.Now.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm") }, { "txtActivityEndDate", DateTime.Now.AddMinutes(3).ToString("yyyy-MM-dd HH:mm") },
                { "txtActivityDesc", "" }, { "rblActivityStatus", "1" } };
            Assert.Equal("ok", c.Post("/shop/admin/operation/flash_activity_edit.aspx?act=add", flash));
            // The highest activityID on the list's first page is taken as the sale just added,
            // which holds as long as new sales get larger IDs and appear on that page.
            string id = Regex.Matches(Callback(c, "/shop/admin/operation/flashsale_activity_editlist.aspx"), @"activityID=(\d+)").Cast<Match>()
                .Select(m => int.Parse(m.Groups[1].Value)).Max().ToString();

            var member = ShopFrontTests.Member();
            // quantity=2 is the per-member limit, and SKU 1_1 picks the spec of product 1.
            string settle = "/shop/flashsale_settle.aspx?activityID=" + id + "&quantity=2";
            Assert.Contains("9.90", member.Post(settle, new Dictionary<string, string> { { "SKUID", "1_1" } }));
            // ShopFrontTests.Address fills in the rest of the order form around the activity
            // fields given here.
            var order = ShopFrontTests.Address(new Dictionary<string, string> { { "hfActivityID", id }, { "hfActivityName", "" } });
            Assert.StartsWith("ok|", member.Post(settle + "&act=save", order));
            // A fresh client that is not signed in reads the sale view, so the count comes from
            // the stored order.
            Assert.Contains("已抢：2", new SiteClient().Get("/shop/flashsale_view.aspx?activityID=" + id));
            // one left of three: two more are refused
            Assert.Contains("商品剩余数量不足！", member.Post(settle, new Dictionary<string, string> { { "SKUID", "1_1" } }));
        }

        [Fact]
        public void Orders_listed_prepared_shipped_finished_closed_and_refund_refused()
        {
            // Two orders are placed so that one can go through prepare, ship and finish while the
            // other is closed.
            var member = ShopFrontTests.Member();
            member.Get("/shop/shoppingcart.aspx?act=clearCart");
            string orderID = ShopFrontTests.PlaceOrder(member);
            string other = ShopFrontTests.PlaceOrder(member);

            var c = Admin();
            string view = c.Get("/shop/admin/sale/order_view.aspx?orderID=" + orderID);
            Assert.Contains("会员提交订单", view);
            Assert.Contains("商城会员", Callback(c, "/shop/admin/sale/order_editlist.aspx"));
            var key = new Dictionary<string, string> { { "hfKey", orderID } };
            // Shipping is refused before the order is being prepared; after orderPrepare the same
            // post succeeds.
            Assert.Equal("只有配货中的订单才能发货！", c.Post("/shop/admin/sale/order_view.aspx?act=orderShip", new Dictionary<string, string> { { "hfKey", orderID }, { "expressCompanyCode", "" }, { "trackingNo", "SF1" } }));
            Assert.Equal("ok", c.Post("/shop/admin/sale/order_view.aspx?act=orderPrepare", key));
            Assert.Equal("ok", c.Post("/shop/admin/sale/order_view.aspx?act=orderShip", new Dictionary<string, string> { { "hfKey", orderID }, { "expressCompanyCode", "" }, { "trackingNo", "SF1" } }));
            // A shipped order can no longer be closed, only finished.
            Assert.Equal("已支付、已发货或已关闭的订单不能关闭！", c.Post("/shop/admin/sale/order_view.aspx?act=orderClose", new Dictionary<string, string> { { "hfKey", orderID }, { "reason", "缺货" } }));
            Assert.Equal("ok", c.Post("/shop/admin/sale/order_view.aspx?act=orderFinish", key));
            Assert.Contains("订单签收", c.Get("/shop/admin/sale/order_view.aspx?orderID=" + orderID));

            // The second order was never paid or shipped, so closing it succeeds.
            Assert.Equal("ok", c.Post("/shop/admin/sale/order_view.aspx?act=orderClose", new Dictionary<string, string> { { "hfKey", other }, { "reason", "缺货" } }));
            Assert.Contains("关闭订单", c.Get("/shop/admin/sale/order_view.aspx?orderID=" + other));
            // An unknown refund ID is reported as missing.
            Assert.Contains("退单申请不存在", c.Get("/shop/admin/sale/refund_money.aspx?refundID=999999"));
        }

        [Fact]
        public void Queries_count_todays_orders_and_rank_products()
        {
            var member = ShopFrontTests.Member();
            member.Get("/shop/shoppingcart.aspx?act=clearCart");
            ShopFrontTests.PlaceOrder(member);
            var c = Admin();
            // Today is printed as month.day with two digits each, the label the by-day table gives
            // its rows.
            string today = DateTime.Today.ToString("MM.dd");
            string byDay = c.Get("/shop/admin/query/ordercount_stat_byday.aspx");
            Assert.Contains("<td>" + today + "</td>", byDay);
            // The cell after today's label must not be 0, so the order just placed is counted.
            Assert.DoesNotContain("<td>" + today + "</td><td>0</td>", byDay);
            // 帆布袋 must appear in the product sales ranking, and the member must appear in the
            // consumption ranking.
            Assert.Contains("帆布袋", Callback(c, "/shop/admin/query/product_salerank_list.aspx"));
            Assert.Contains("商城会员", Callback(c, "/shop/admin/query/member_consumerank_list.aspx"));
        }

        [Fact]
        public void Refresh_writes_the_navigation_and_product_menus()
        {
            var c = Admin();
            string page = c.Get("/shop/admin/sysmanage/refresh_site.aspx");
            // Posting the page back with btnRefreshSite runs the refresh, and the reply holds a
            // success line for each part.
            string done = c.PostBack("/shop/admin/sysmanage/refresh_site.aspx", page, new Dictionary<string, string> { { "btnRefreshSite", "刷新网站" } });
            Assert.Contains("刷新网站主导航成功", done);
            Assert.Contains("刷新商品主菜单成功", done);
            Assert.Contains("刷新网站首页成功", done);
            // An anonymous client reads the static default.html that the refresh wrote, which must
            // hold a product and the navigation link.
            string home = new SiteClient().Get("/shop/default.html");
            Assert.Contains("纯棉T恤", home);
            Assert.Contains("<li><a href=\"/shop/default.aspx\">首页</a></li>", home);   // the navigation it wrote, on the front
        }
    }
}
