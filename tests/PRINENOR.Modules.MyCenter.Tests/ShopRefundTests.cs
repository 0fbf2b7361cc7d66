/*
 * Runs the shop's order refund and product review flows end to end on a running site, through two
 * signed-in sessions: a member and a shop operator. Each test starts from ShippedOrder, which
 * fills the member's cart, settles it, and has the operator prepare and ship the order. Act turns
 * alternating names and values into a "?act=" form post. OpRows and RefundID read hidden fields
 * back out of returned HTML, so each step's IDs come from the page before it. Where the site
 * offers no page for a state the mobile test needs, it writes the rows directly with
 * Member.Scalar.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using PRINENOR.Tests;
using Xunit;

// 两个测试类同时注册会员时，009 的会员新增偶尔报“SqlParameter 已在另一个集合中”：本项目的测试类依次运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PRINENOR.Modules.MyCenter.Tests
{
    /// <summary>
    /// 会员在商城（044）下单后，在会员中心（027 /mycenter/shop/，028 /mycenter/mobile/shop/）申请退款/退货、修改、取消、寄回商品、评论商品；
    /// 操作员在会员门店手机版（025 /modules/membershop/mobile/shop/）发货、审核、收货、退款。
    /// </summary>
    [Trait("site", "1")]
    public class ShopRefundTests
    {
        /// <summary>
        /// Operator page prefix; every operator action is a post to a page under it.
        /// </summary>
        private const string Op = "/modules/membershop/mobile/shop/";
        private readonly SiteClient op = new SiteClient();
        private readonly Member m = Member.Registered();

        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets a freshly registered member
        /// and new sign-ins for both sessions.
        /// </summary>
        public ShopRefundTests()
        {
            Assert.True(op.SignIn());
            // The login page is fetched first so PostBack can post its form back together with the
            // member's mobile number and password.
            string page = m.Site.Get("/shop/member_login.aspx");
            m.Site.PostBack("/shop/member_login.aspx", page, new Dictionary<string, string> { { "txtMobileNo", m.MobileNo }, { "txtPassword", m.Password }, { "btnSubmit", "登录" } });
        }

        /// <summary>Two items in the cart, settled (cash on delivery); the operator prepares and ships it. Returns the order's ID.</summary>
        private string ShippedOrder()
        {
            // The cart is cleared first so the settled order holds only the two lines added below.
            m.Site.Get("/shop/shoppingcart.aspx?act=clearCart");
            m.Site.Post("/shop/product_addtocart.aspx", new Dictionary<string, string> { { "productID", "1" }, { "quantity", "1" }, { "SKUID", "1_1" } });
            m.Site.Post("/shop/product_addtocart.aspx", new Dictionary<string, string> { { "productID", "2" }, { "quantity", "2" }, { "SKUID", "" } });
            m.Site.Get("/shop/settle.aspx");
            string saved = m.Site.Post("/shop/settle.aspx?act=save", new Dictionary<string, string> {
                { "payment", "99" }, { "shippingWay", "1" }, { "txtName", "张三" }, { "txtMobileNo", m.MobileNo }, { "txtPhone", "" }, { "invoice", "0" },
                { "txtInvoiceInfo", "" }, { "txtCustomerMsg", "" }, { "txtAddress", "中山路1号" },
                { "province1", "110000|北京市" }, { "city1", "110100|北京市" }, { "zone1", "110101|东城区" } });
            // Settlement replies "ok|" followed by the order ID. For example "ok|123 " gives "123"
            // after Substring(3) and Trim.
            Assert.StartsWith("ok|", saved);
            string orderID = saved.Substring(3).Trim();
            // The operator must prepare the order before it can be shipped. Both replies must be
            // exactly "ok".
            Assert.Equal("ok", Act(op, Op + "order_view.aspx", "orderPrepare", "hfKey", orderID));
            Assert.Equal("ok", Act(op, Op + "order_view.aspx", "orderShip", "hfKey", orderID, "expressCompanyCode", "1001", "trackingNo", "SF100"));
            return orderID;
        }

        /// <summary>
        /// Fields alternate name, value, name, value. An odd count throws on fields[i + 1], and a
        /// repeated name keeps its last value.
        /// </summary>
        private static string Act(SiteClient c, string page, string act, params string[] fields)
        {
            var form = new Dictionary<string, string>();
            for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
            return c.Post(page + "?act=" + act, form);
        }

        private string Upload(string name, byte[] content)
        {
            var form = new MultipartFormDataContent();
            form.Add(new ByteArrayContent(content), "file", name);
            // The client shares the member's cookie container, so the upload runs inside the
            // member's signed-in session. The .Result calls block until the reply arrives.
            var http = new HttpClient(new HttpClientHandler { CookieContainer = m.Site.Cookies });
            return http.PostAsync(SiteClient.BaseUrl + "/mycenter/shop/order_refund_imageupload.ashx", form).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Builds a 40 by 30 blank bitmap and returns its PNG bytes, a real image for the upload
        /// handler.
        /// </summary>
        private static byte[] Png()
        {
            using (var bmp = new System.Drawing.Bitmap(40, 30))
            using (var ms = new System.IO.MemoryStream())
            {
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                return ms.ToArray();
            }
        }

        /// <summary>An operator's list page: the page, then its "?act=PageTo" call with the page's list state.</summary>
        private string OpRows(string page)
        {
            string html = op.Get(Op + page);
            // The pattern needs the id attribute before value in the same tag. If it finds
            // nothing, Groups[1].Value is an empty string, which is then posted as is.
            Func<string, string> hidden = id => WebUtility.HtmlDecode(Regex.Match(html, "id=\"" + id + "\"[^>]*value=\"([^\"]*)\"").Groups[1].Value);
            // Replays the page's own row count, page size and condition, so the rows returned
            // match what the page lists.
            return Act(op, Op + page, "PageTo", "pageIndex", "1", "rdCnt", hidden("hfRdCnt"), "pageSize", hidden("hfPageSize"), "sqlCondition", hidden("hfSQLCondition"), "customArgs", "");
        }

        private string RefundID(string view)
        {
            // Returns the digits in the hfKey hidden input, or an empty string when the page has
            // none.
            return Regex.Match(view, "id=\"hfKey\"[^>]*value=\"(\\d+)\"").Groups[1].Value;
        }

        [Fact]
        public void Desktop_refund_with_a_photo_refused_reposted_approved_shipped_back_taken_and_refunded_to_the_account()
        {
            string orderID = ShippedOrder();
            const string post = "/mycenter/shop/order_refund_post.aspx";
            string page = m.Site.Get(post + "?orderID=" + orderID);
            // A non-image file must be refused with a reply containing "error". The PNG upload
            // then returns JSON whose file_name is posted back as hfImage.
            Assert.Contains("error", Upload("a.txt", new byte[] { 1, 2, 3 }));
            string upload = Upload("a.png", Png());
            string file = Regex.Match(upload, "\"file_name\":\"([^\"]+)\"").Groups[1].Value;
            var form = new Dictionary<string, string> { { "rblRefundType", "2" }, { "txtRefundReason", "尺码不合适" }, { "txtExpectRefundAmount", "500" }, { "hfImage", file }, { "hfKey", orderID } };
            // Asking for more than the order total is refused with the amount named in the
            // message. A copy of form is posted, so form stays as built for the next post.
            Assert.Equal("申退金额不能大于订单金额（109.00）！", m.Site.PostBack(post + "?act=save", page, new Dictionary<string, string>(form)));
            form["txtExpectRefundAmount"] = "109";
            Assert.Equal("ok", m.Site.PostBack(post + "?act=save", page, form));

            // Once the order has a refund, the post page answers 302. The last path segment of
            // Location is fetched under /mycenter/shop/: if Location ends in "/x.aspx?rid=5", the
            // request goes to /mycenter/shop/x.aspx?rid=5.
            string view = m.Site.Get(post + "?orderID=" + orderID);
            Assert.Equal(HttpStatusCode.Found, m.Site.Status);
            view = m.Site.Get("/mycenter/shop/" + m.Site.Location.Substring(m.Site.Location.LastIndexOf('/') + 1));
            Assert.Contains("待审核", view);
            Assert.Contains("/shop/images/orderrefund/s/" + file, view);
            string rid = RefundID(view);
            Assert.Contains("/shop/images/orderrefund/s/" + file, m.Site.Get("/mycenter/mobile/shop/orderrefund_view.aspx?rid=" + rid));   // 028's view too

            // The operator's list must contain "R" followed by the order number shown on the
            // refund view.
            Assert.Contains("R" + Regex.Match(view, "订单：(\\d+)").Groups[1].Value, OpRows("list.aspx"));
            // Refusing without a reason is rejected; refusing with one sends the refund back to
            // the member for a repost.
            Assert.Equal("请填写拒绝的原因！", Act(op, Op + "orderrefund_view.aspx", "refuse", "hfKey", rid, "reason", ""));
            Assert.Equal("ok", Act(op, Op + "orderrefund_view.aspx", "refuse", "hfKey", rid, "reason", "请补充照片"));

            const string repost = "/mycenter/shop/order_refund_repost.aspx";
            page = m.Site.Get(repost + "?refundID=" + rid);
            // The repost page lists each stored image with a delImage(id) call. The id is taken
            // from there.
            string image = Regex.Match(page, "delImage\\((\\d+)\\)").Groups[1].Value;
            // A different, newly registered member deleting that image gets the not-found reply,
            // so the delete is checked against the refund's owner.
            Assert.Equal("退单申请不存在或已经删除！", Member.Registered().Site.Post(repost + "?act=delImage", new Dictionary<string, string> { { "RID", image }, { "filename", image } }));
            // The repost lowers the amount to 100. The balance of 100.00 checked later shows that
            // this amount, not the first one, is refunded.
            Assert.Equal("ok", m.Site.PostBack(repost + "?act=save", page, new Dictionary<string, string> {
                { "rblRefundType", "2" }, { "txtRefundReason", "尺码不合适，补充照片" }, { "txtExpectRefundAmount", "100" }, { "hfImage", file }, { "hfImageFlag", "1" }, { "hfKey", rid } }));

            Assert.Equal("ok", Act(op, Op + "orderrefund_view.aspx", "approve", "hfKey", rid, "refundType", "2"));
            const string mview = "/mycenter/shop/orderrefund_view.aspx";
            // The member must give a tracking number when shipping the goods back. Then the
            // operator marks them received.
            Assert.Equal("请填写快递单号！", Act(m.Site, mview, "ship", "hfKey", rid, "expressCompanyCode", "1001", "trackingNo", ""));
            Assert.Equal("ok", Act(m.Site, mview, "ship", "hfKey", rid, "expressCompanyCode", "1001", "trackingNo", "SF200"));
            Assert.Equal("ok", Act(op, Op + "orderrefund_view.aspx", "takeProducts", "hfKey", rid));
            // Refund path 2 is refused because the order was not paid through the payment
            // platform. Path 1 succeeds and credits the member's balance.
            Assert.Equal("原订单未使用支付平台的支付接口付款，不能原路退回！", Act(op, Op + "orderrefund_view.aspx", "refundPost", "refundID", rid, "refundPath", "2", "refundRemark", ""));
            Assert.Equal("ok", Act(op, Op + "orderrefund_view.aspx", "refundPost", "refundID", rid, "refundPath", "1", "refundRemark", ""));
            Assert.Contains("<span class=\"balance\">100.00</span>", m.Site.Get("/mycenter/default.aspx"));

            // The refund shows as refunded with the actual amount, and the original order shows as
            // closed.
            view = m.Site.Get(mview + "?rid=" + rid);
            Assert.Contains("已退款", view);
            Assert.Contains("实退金额：100.00", view);
            Assert.Contains("已关闭", m.Site.Get("/mycenter/shop/order_view.aspx?orderID=" + orderID));
        }

        [Fact]
        public void Mobile_refund_cancelled_then_posted_again_and_refunded_through_the_payment_platform()
        {
            string orderID = ShippedOrder();
            const string post = "/mycenter/mobile/shop/order_refund_post.aspx", view = "/mycenter/mobile/shop/orderrefund_view.aspx";
            string page = m.Site.Get(post + "?orderID=" + orderID);
            var form = new Dictionary<string, string> { { "rblRefundType", "1" }, { "txtRefundReason", "" }, { "txtExpectRefundAmount", "109" }, { "hfKey", orderID } };
            // Validation replies start with "01|". The fixed copy of form is then saved.
            Assert.Equal("01|退单原因不能为空!", m.Site.PostBack(post + "?act=save", page, new Dictionary<string, string>(form)));
            form["txtRefundReason"] = "不想要了";
            Assert.Equal("ok", m.Site.PostBack(post + "?act=save", page, new Dictionary<string, string>(form)));
            // A second save from the same page is refused, since the order already has a refund.
            Assert.Equal("该订单已经申请过退单！", m.Site.PostBack(post + "?act=save", page, new Dictionary<string, string>(form)));
            // The refund number is read from a refundNo=R... link on the order view, and the
            // refund's ID from the view it opens.
            string refundNo = Regex.Match(m.Site.Get("/mycenter/mobile/shop/order_view.aspx?orderID=" + orderID), "refundNo=(R\\d+)").Groups[1].Value;
            string rid = RefundID(m.Site.Get(view + "?refundNo=" + refundNo));
            Assert.Equal("ok", Act(m.Site, view, "cancel", "hfKey", rid));
            // Cancelling twice is refused, naming the cancelled state. After that the order takes
            // a new refund from the original page.
            Assert.Equal("退单申请当前的状态（已取消）不能进行此操作！", Act(m.Site, view, "cancel", "hfKey", rid));
            Assert.Equal("ok", m.Site.PostBack(post + "?act=save", page, new Dictionary<string, string>(form)));
            // The ID is read again by refund number, so the following steps use the refund that
            // number now opens.
            rid = RefundID(m.Site.Get(view + "?refundNo=" + refundNo));

            // 原路退回：订单经支付平台付款；退款须在支付平台完成（插件写入在线支付的退款记录）之后才算完成
            Member.Scalar("UPDATE va_Shop_Orders SET Payment_Interface_ID='weixin_NATIVE',Is_Payed='1' WHERE Order_ID=@p0", int.Parse(orderID));
            Assert.Equal("ok", Act(op, Op + "orderrefund_view.aspx", "approve", "hfKey", rid, "refundType", "1"));
            // Path 2 is accepted here because of the payment update just above. Completion still
            // fails until a platform refund row exists.
            Assert.Equal("ok", Act(op, Op + "orderrefund_view.aspx", "refundPost", "refundID", rid, "refundPath", "2", "refundRemark", ""));
            Assert.Equal("支付平台尚无该订单的退款记录，请先到支付平台退款！", Act(op, Op + "orderrefund_view.aspx", "refundPostSuccess", "refundID", rid, "isFirstTimeToPostRefund", "1"));
            // The Order_No column takes the refund number without its leading "R", so "R123" gives
            // "123". The trade number is "T" plus the refund number.
            Member.Scalar("INSERT INTO va_Payonline_Refunds(Refund_Trade_No,Order_No,Biz_Type,Biz_No,Request_Refund_Amount,Refund_Status,Refund_Result) VALUES(@p0,@p1,'2',@p1,109,'1','1')", "T" + refundNo, refundNo.Substring(1));
            Assert.Equal("ok", Act(op, Op + "orderrefund_view.aspx", "refundPostSuccess", "refundID", rid, "isFirstTimeToPostRefund", "1"));
            Assert.Contains("已退款", m.Site.Get(view + "?rid=" + rid));
        }

        [Fact]
        public void Review_after_the_order_is_finished_shows_on_the_product_reviews_page()
        {
            string orderID = ShippedOrder();
            const string review = "/mycenter/shop/product_review.aspx";
            string page = m.Site.Get(review + "?orderID=" + orderID + "&productID=2");
            // Builds the review form for product 2. The order item ID is taken from the review
            // page, and the text is a parameter so the empty and duplicate cases reuse it.
            Func<string, Dictionary<string, string>> form = text => new Dictionary<string, string> {
                { "hfOrderID", orderID }, { "hfProductID", "2" }, { "hfOrderItemID", Regex.Match(page, "id=\"hfOrderItemID\"[^>]*value=\"(\\d+)\"").Groups[1].Value },
                { "hfProductImage", "" }, { "hfSKUContent", "" }, { "ddlStars", "4" }, { "txtReviewContent", text } };
            // A review is refused until the member marks the order finished. After that, an empty
            // text is refused with the "01|" validation prefix.
            Assert.Equal("订单完成（签收）后才能评论！", m.Site.PostBack(review + "?act=add", page, form("结实")));
            Assert.Equal("ok", Act(m.Site, "/mycenter/shop/order_view.aspx", "orderFinish", "hfKey", orderID));
            Assert.Equal("01|评论内容不能为空!", m.Site.PostBack(review + "?act=add", page, form("")));
            // Adding the member's mobile number makes the text unique, so the searches below match
            // only this review.
            string content = "结实耐用" + m.MobileNo;
            Assert.Equal("ok", m.Site.PostBack(review + "?act=add", page, form(content)));
            Assert.Equal("您已经评论过该商品！", m.Site.PostBack(review + "?act=add", page, form(content)));
            // The 4-star review must appear under pjlx=h and not under pjlx=c. Anonymous clients
            // are used so the member's session plays no part.
            Assert.Contains(content, new SiteClient().Get("/shop/product_reviews.aspx?productID=2&pjlx=h"));
            Assert.DoesNotContain(content, new SiteClient().Get("/shop/product_reviews.aspx?productID=2&pjlx=c"));

            // the shop admin closes it (043 commodity/product_review_editlist): the front no longer shows it
            SiteClient admin = new SiteClient();
            Assert.True(admin.SignIn());
            string list = "/shop/admin/commodity/product_review_editlist.aspx?productID=2";
            // Each admin call fetches the list page fresh and posts an ASP.NET page callback with
            // the given argument.
            Func<string, string> callback = p => admin.PostBack(list, admin.Get(list), new Dictionary<string, string> { { "__CALLBACKID", "__Page" }, { "__CALLBACKPARAM", p } });
            // Picks the checkbox value from the row whose star cell is 4 and whose text cell
            // starts with this review's content.
            string rid = Regex.Match(callback("PageTo||1"), "value=\"(\\d+)\" /></td><td>[^<]*</td><td>4</td><td>" + content).Groups[1].Value;
            // Once the close reports one row updated, the review no longer appears on the public
            // reviews page.
            Assert.Contains("更新成功 1 条", callback("Close|" + rid + "$1|1"));
            Assert.DoesNotContain(content, new SiteClient().Get("/shop/product_reviews.aspx?productID=2"));
        }
    }
}
