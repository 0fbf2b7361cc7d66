/*
 * Acts as a shopper on the shop front of a running site. It browses and searches anonymously,
 * fills and changes a signed-in member's cart, settles orders, pays one through the online payment
 * pages, and checks a flash sale's limits. Member, PlaceOrder and Address are internal so other
 * test classes can reuse them: Member signs in, PlaceOrder needs such a client, and Address fills
 * the settle form. The tests rely on seed data: products 1 and 2, product 1's SKUs 1_1 and 1_2,
 * shop 001 and their names. Each SiteClient keeps its own cookies, so shopper, second member and
 * admin sessions stay apart.
 */
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using PRINENOR.Modules.MyCenter.Tests;
using PRINENOR.Tests;
using Xunit;

namespace PRINENOR.Modules.Shop.Tests
{
    /// <summary>
    /// The standard shop front (044) on the running site, as a shopper: browse, search, a shop, a product,
    /// the cart (two items) and settling an order (refused without an address; then placed, unpaid).
    /// </summary>
    public class ShopFrontTests
    {
        internal static SiteClient Member()
        {
            var c = new SiteClient();
            // The login page is loaded first so the postback carries its state fields. A 302 Found
            // is taken as a signed-in member, and the same client, now holding the session cookie,
            // is returned.
            string page = c.Get("/shop/member_login.aspx");
            c.PostBack("/shop/member_login.aspx", page, new Dictionary<string, string> { { "txtMobileNo", "13800000000" }, { "txtPassword", "123456" }, { "btnSubmit", "登录" } });
            Assert.Equal(HttpStatusCode.Found, c.Status);
            return c;
        }

        /// <summary>Puts two items in the member's cart and settles: returns the new order's ID.</summary>
        internal static string PlaceOrder(SiteClient c)
        {
            // Product 1 goes in with SKU 1_1; product 2, which has no specs, goes in with an empty
            // SKUID. The settle page is opened before saving, as a browser would.
            Assert.StartsWith("ok|", c.Post("/shop/product_addtocart.aspx", new Dictionary<string, string> { { "productID", "1" }, { "quantity", "1" }, { "SKUID", "1_1" } }));
            Assert.StartsWith("ok|", c.Post("/shop/product_addtocart.aspx", new Dictionary<string, string> { { "productID", "2" }, { "quantity", "2" }, { "SKUID", "" } }));
            c.Get("/shop/settle.aspx");
            string saved = c.Post("/shop/settle.aspx?act=save", Address(new Dictionary<string, string>()));
            Assert.StartsWith("ok|", saved);
            // The answer is ok|<order ID>. Substring(3) drops ok| and Trim removes any whitespace
            // around the ID.
            return saved.Substring(3).Trim();
        }

        internal static Dictionary<string, string> Address(Dictionary<string, string> form)
        {
            // Writes every settle field into the given dictionary and returns that same object.
            // Callers can then remove or override entries, as the no-address and online-payment
            // tests do. Region fields are code|name pairs.
            form["payment"] = "99"; form["shippingWay"] = "1"; form["txtName"] = "张三"; form["txtMobileNo"] = "13800000000"; form["txtPhone"] = "";
            form["invoice"] = "0"; form["txtInvoiceInfo"] = ""; form["txtCustomerMsg"] = ""; form["txtAddress"] = "中山路1号";
            form["province1"] = "110000|北京市"; form["city1"] = "110100|北京市"; form["zone1"] = "110101|东城区";
            return form;
        }

        [Fact]
        public void Browse_search_and_view_a_shop_and_a_product()
        {
            var c = new SiteClient();
            // Category 1 lists both seeded products, while searching for 帆布 finds the canvas bag
            // only.
            string list = c.Get("/shop/product_list.aspx?categoryID=1");
            Assert.Contains("纯棉T恤", list);
            Assert.Contains("帆布袋", list);
            string found = c.Get("/shop/product_search.aspx?keywords=" + WebUtility.UrlEncode("帆布"));
            Assert.Contains("帆布袋", found);
            Assert.DoesNotContain("纯棉T恤", found);
            Assert.Contains("总店", c.Get("/shop/shop_view.aspx?shopcode=001"));
            string product = c.Get("/shop/product_view.aspx?productID=1");
            Assert.Contains("纯棉T恤", product);
            // The product page offers SKU 1_2, and its SKU info comes back as JSON with a sale
            // price of 65.00.
            Assert.Contains("value=\"1_2\"", product);
            Assert.Contains("\"Sale_Price\":\"65.00\"", c.Post("/shop/product_view.aspx?act=getSKUInfo", new Dictionary<string, string> { { "ProductID", "1" }, { "SKUID", "1_2" } }));
        }

        [Fact]
        public void Home_links_each_category_and_a_click_lists_its_products()
        {
            var admin = new SiteClient();
            Assert.True(admin.SignIn());
            // An admin refreshes the site first so the home page's category menu is rebuilt. The
            // anonymous shopper then follows the 服装 link it finds there.
            string refresh = "/shop/admin/sysmanage/refresh_site.aspx";
            Assert.Contains("刷新商品主菜单成功", admin.PostBack(refresh, admin.Get(refresh), new Dictionary<string, string> { { "btnRefreshSite", "刷新网站" } }));
            var c = new SiteClient();
            string home = c.Get("/shop/default.aspx");
            Assert.Matches("<a href=\"/shop/product_list\\.aspx\\?categoryID=\\d+\">T恤</a>", home);
            Match clothes = Regex.Match(home, "<a href=\"(/shop/product_list\\.aspx\\?categoryID=\\d+)\">服装</a>");
            Assert.True(clothes.Success, home);
            Assert.Contains("纯棉T恤", c.Get(clothes.Groups[1].Value));
        }

        [Fact]
        public void Two_items_in_the_cart_then_settle_refused_without_address_then_placed_unpaid()
        {
            var c = Member();
            c.Get("/shop/shoppingcart.aspx?act=clearCart");
            // After clearCart, the answer's second field reads 1 and then 2 as each product goes
            // in. It counts cart lines, since product 2 arrives with quantity 2.
            Assert.StartsWith("ok|1|", c.Post("/shop/product_addtocart.aspx", new Dictionary<string, string> { { "productID", "1" }, { "quantity", "1" }, { "SKUID", "1_2" } }));
            Assert.StartsWith("ok|2|", c.Post("/shop/product_addtocart.aspx", new Dictionary<string, string> { { "productID", "2" }, { "quantity", "2" }, { "SKUID", "" } }));
            string cart = c.Get("/shop/shoppingcart.aspx");
            Assert.Contains("纯棉T恤", cart);
            Assert.Contains("￥115.00", cart);

            Assert.Contains("货到付款", c.Get("/shop/settle.aspx"));
            // The same form without the province and with an empty address is refused with code
            // 01, naming the province.
            var noAddress = Address(new Dictionary<string, string>());
            noAddress.Remove("province1"); noAddress["txtAddress"] = "";
            Assert.Equal("01|收货地址：省份 不能为空！", c.Post("/shop/settle.aspx?act=save", noAddress));

            // Freight for shipping way 1 raises the charges to 125.00, 10.00 above the 115.00 cart
            // total. The placed order then shows 125.00 and unpaid.
            Assert.Contains("\"orderCharges\":\"125.00\"", c.Post("/shop/settle.aspx?act=caculateFreight", new Dictionary<string, string> { { "shippingWayID", "1" } }));
            string saved = c.Post("/shop/settle.aspx?act=save", Address(new Dictionary<string, string>()));
            Assert.StartsWith("ok|", saved);
            string suc = c.Get("/shop/settle_suc.aspx?orderID=" + saved.Substring(3));
            Assert.Contains("未支付", suc);
            Assert.Contains("￥125.00", suc);
            var other = new SiteClient();   // another member (db/z007_member.sql's 张三, no password set: his mobile's last six digits) opening this order's page is refused
            other.PostBack("/shop/member_login.aspx", other.Get("/shop/member_login.aspx"), new Dictionary<string, string> { { "txtMobileNo", "13800070001" }, { "txtPassword", "070001" }, { "btnSubmit", "登录" } });
            Assert.Equal(HttpStatusCode.Found, other.Status);
            string theirs = other.Get("/shop/settle_suc.aspx?orderID=" + saved.Substring(3).Trim());
            Assert.Contains("该订单不是您提交的", theirs);
            Assert.DoesNotContain("￥125.00", theirs);
            // Placing the order has emptied the shopper's cart.
            Assert.Contains("\"itemCount\":0", c.Get("/shop/get_shoppingcartInfo.aspx"));
        }

        [Fact]
        public void Paid_online_with_no_second_sign_in_and_the_order_view_shows_the_payment()
        {
            var c = Member();
            c.Get("/shop/shoppingcart.aspx?act=clearCart");
            c.Post("/shop/product_addtocart.aspx", new Dictionary<string, string> { { "productID", "2" }, { "quantity", "1" }, { "SKUID", "" } });
            c.Get("/shop/settle.aspx");
            var form = Address(new Dictionary<string, string>());
            form["payment"] = "30";   // 支付宝 (035's pay page, on 005's BasePage)
            // Substring(3).Trim() drops ok| from the save answer, as in PlaceOrder.
            string orderID = c.Post("/shop/settle.aspx?act=save", form).Substring(3).Trim();
            string suc = "/shop/settle_suc.aspx?orderID=" + orderID;
            // Pressing pay redirects; following Location leads on to the payment page, whose URL
            // is kept.
            c.PostBack(suc, c.Get(suc), new Dictionary<string, string> { { "btnPay", "立即支付" } });
            c.Get(c.Location);
            Assert.Contains("/plugins/payment/zhifubao/pc/order_pay.aspx", c.Location);
            string payUrl = c.Location;
            Assert.Equal("25.00", Alipay.Submit(c.Get(Regex.Replace(payUrl, "total_fee=[^&]*", "total_fee=0.01")))["total_fee"]);   // total_fee edited in the query: the order's own amount is asked
            var request = Alipay.Submit(c.Get(payUrl));   // the pay page knows the buyer: no /mycenter/login.aspx
            Assert.Equal("25.00", request["total_fee"]);
            // Reaching the pay page does not pay. The order stays unpaid until the notify URL
            // accepts the paid request built from the page's own fields.
            Assert.Contains("未支付", c.Get(suc));
            Assert.StartsWith("success", c.Post("/plugins/payment/zhifubao/pc/notify_url.aspx", Alipay.Paid(request)));
            var admin = new SiteClient();
            Assert.True(admin.SignIn());
            // The admin's order view lists the payment with its method and amount.
            Assert.Contains("<td>支付宝(网站在线支付)</td><td>25.00</td>", admin.Get("/shop/admin/sale/order_view.aspx?orderID=" + orderID));
        }

        [Fact]
        public void Cart_rules_stock_quantity_and_sign_in()
        {
            // Without signing in, adding to the cart answers NOTLOGIN.
            Assert.Equal("NOTLOGIN", new SiteClient().Post("/shop/product_addtocart.aspx", new Dictionary<string, string> { { "productID", "2" }, { "quantity", "1" } }));
            var c = Member();
            // The stock check fails before clearCart, so the refused quantity never lands in the
            // cart.
            Assert.Equal("库存不足！", c.Post("/shop/product_addtocart.aspx", new Dictionary<string, string> { { "productID", "1" }, { "quantity", "100000" }, { "SKUID", "1_1" } }));
            c.Get("/shop/shoppingcart.aspx?act=clearCart");
            c.Post("/shop/product_addtocart.aspx", new Dictionary<string, string> { { "productID", "2" }, { "quantity", "1" }, { "SKUID", "" } });
            // The cart line's ID is read from its remove link's cartAct call.
            string item = Regex.Match(c.Get("/shop/shoppingcart.aspx"), @"cartAct\('removeProduct', (\d+)\)").Groups[1].Value;
            Assert.Equal("库存不足！", c.Post("/shop/shoppingcart.aspx?act=updateQuantity", new Dictionary<string, string> { { "carItemID", item }, { "quantity", "100000" } }));
            // Quantity 0 is refused and 3 is taken, after which itemCount reads 3, so it sums
            // quantities. Removing the line brings it back to 0.
            Assert.Equal("购买数量必须大于0！", c.Post("/shop/shoppingcart.aspx?act=updateQuantity", new Dictionary<string, string> { { "carItemID", item }, { "quantity", "0" } }));
            Assert.Equal("ok", c.Post("/shop/shoppingcart.aspx?act=updateQuantity", new Dictionary<string, string> { { "carItemID", item }, { "quantity", "3" } }));
            Assert.Contains("\"itemCount\":3", c.Get("/shop/get_shoppingcartInfo.aspx"));
            Assert.Equal("ok", c.Post("/shop/shoppingcart.aspx?act=removeProduct", new Dictionary<string, string> { { "carItemID", item } }));
            Assert.Contains("\"itemCount\":0", c.Get("/shop/get_shoppingcartInfo.aspx"));
        }

        [Fact]
        public void A_flash_sale_of_a_product_without_specs_refuses_more_than_is_left()
        {
            var admin = new SiteClient();
            Assert.True(admin.SignIn());
            // a sale open now on product 2 (no specs): 1 in all, 2 a member
            var flash = new Dictionary<string, string> { { "txtProduct_hiddenValue", "2" }, { "txtTotalQuantity", "1" }, { "txtPrice", "3.21" }, { "txtLimitQuantity", "2" },
                { "txtActivityBeginDate", System.DateTime.Now.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm") }, { "txtActivityEndDate", System.DateTime.Now.AddMinutes(2).ToString("yyyy-MM-dd HH:mm") },
                { "txtActivityDesc", "" }, { "rblActivityStatus", "1" } };
            // The sale window opens a minute before now and shuts two minutes after, to the
            // minute, so the remaining steps must run inside it.
            Assert.Equal("ok", admin.Post("/shop/admin/operation/flash_activity_edit.aspx?act=add", flash));
            // The sale is found on the public flash sale page by its price, 3.21, beside the
            // activity link; the first such match gives the ID.
            string id = Regex.Match(new SiteClient().Get("/shop/flashsale.aspx"), @"activityID=(\d+)"">[^<]*</a>\s*<span class=""price"">￥3\.21<").Groups[1].Value;
            // Asking for 2 when only 1 is on sale is refused, even though 2 is within the member
            // limit.
            Assert.Contains("商品剩余数量不足！", Member().Post("/shop/flashsale_settle.aspx?activityID=" + id + "&quantity=2", new Dictionary<string, string> { { "SKUID", "" } }));
        }
    }
}
