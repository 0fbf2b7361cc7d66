/*
 * Drives the flash-sale order confirmation page for a signed-in member. A request with an "act"
 * query value is answered as an AJAX call: it returns one of the member's shipping addresses as
 * JSON, recalculates freight for a chosen shipping way, or creates the order. Any other request
 * checks the activityID and quantity. On first load it validates the activity, SKU, stock and
 * product, then fills the address, payment, shipping-way and item lists. LoadShppingCartProducts
 * builds the single flash-sale item, and PrePay totals it into an OrderPrepayInfo stored in
 * session under "SHOPPING_ORDER_PREPAYINFO". The freight action rewrites that session object, and
 * Save turns it into an order and then clears it, so the expected order is first load, optional
 * freight updates, then save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.Templates.standard.ClassLibrary;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.Core.Business.Operation.Flashsale;
using PRINENOR.Modules.Shop.Core.Business.Sale.OrderSettle;
using PRINENOR.Modules.Shop.Core.Business.Sale.OrderSettle.Models;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Models.Commodity;
using PRINENOR.Modules.Shop.Core.Models.Operation.Flashsale;
using PRINENOR.Modules.Shop.Core.Models.Sale;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Utils;
using PRINENOR.Controls;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    /// <summary>
    /// 秒杀订单确认页
    /// </summary>
    public partial class flashsale_settle : BasePage_Member
    {
        /// <summary>
        /// Set by LoadMemberAddressList to the row marked Is_Default "1", or else to the newest
        /// row; stays null when the member has no named address.
        /// </summary>
        public MemberShippingAddressInfo defaultAddrInfo;
        /// <summary>
        /// On first load this holds only the flash-sale item. In the freight action it is refilled
        /// from the member's cart so PrePay can rebuild the session totals if they are missing.
        /// </summary>
        public List<ShoppingCartItemInfo> shoppingCartItemList;
        /// <summary>
        /// The same object PrePay stores in session, so later requests read it back from there
        /// rather than from this field.
        /// </summary>
        public OrderPrepayInfo orderPrepayInfo;

        /// <summary>
        /// Replaced by product.GetEntity during first-load validation; LoadShppingCartProducts
        /// reads it, so that method must run only after validation succeeds.
        /// </summary>
        private ProductInfo productInfo = new ProductInfo();
        private Product product = new Product();
        public ActivityInfo activityInfo = new ActivityInfo();
        private Activity activity = new Activity();
        /// <summary>
        /// Read from the query string on every request that reaches past the act dispatch; -1 is
        /// treated as invalid and ends the response.
        /// </summary>
        private Int32 activityID;
        /// <summary>
        /// Taken from the posted form, not the query string, and checked against the product's SKU
        /// list only when the product has SKUs.
        /// </summary>
        private String SKUID;
        /// <summary>
        /// SKU and SKU_Content are filled only when SKUID matches; for products without SKUs they
        /// stay null and are copied as null into the item.
        /// </summary>
        private String SKU;
        private String SKU_Content;
        private Int32 quantity;

        /// <summary>
        /// 加载页面
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act turns the request into an AJAX call whose reply is written directly;
            // the page markup is not rendered for these.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool isOk = false;
                string errorInfo = null;
                switch (act)
                {
                    // Returns the address only when it exists and belongs to the current member
                    // (case-insensitive ID compare); otherwise the body is empty. A missing or
                    // non-numeric addrID makes int.Parse throw.
                    case "getAddrInfo":
                        {
                            // 根据地址ID，获取该会员的某地址信息
                            Int32 addrID = int.Parse(Request["addrID"]);
                            MemberShippingAddressInfo addrInfo = PRINENOR.BizComponents.Member.API.Member.GetShippingAddressEntity(addrID);
                            if (addrInfo != null && addrInfo.RID != 0
                                && !string.IsNullOrEmpty(MemberID)
                                && string.Equals(addrInfo.MemberID, MemberID, StringComparison.OrdinalIgnoreCase))
                            {
                                String respText = JSONHelper.ToJson(addrInfo);
                                Response.Write(respText);
                            }
                            // Response.End stops the request here, so the activity checks and page
                            // binding below never run for this action.
                            Response.End(); break;
                        }
                    case "caculateFreight":
                        {
                            // 根据配送方式，动态计算运费
                            Int32 shippingWayID = int.Parse(Request["shippingWayID"]);
                            PRINENOR.BizComponents.SystemBasic.Entities.Models.ShippingWayInfo shippingWayInfo = PRINENOR.BizComponents.SystemBasic.DataInterface.ShippingWay.GetEntity(shippingWayID);
                            if (shippingWayInfo != null && shippingWayInfo.Way_ID != 0)
                            {
                                string returnMsg = null;
                                // These cart items are used only when no prepay info is in
                                // session, in which case PrePay rebuilds the totals from them.
                                ShoppingCart cart = ShoppingCart.TakeCart(MemberID, null, out returnMsg);
                                shoppingCartItemList = cart.GetItems();
                                OrderPrepayInfo prepayInfo = (OrderPrepayInfo)Session["SHOPPING_ORDER_PREPAYINFO"];
                                if (prepayInfo == null)
                                {
                                    PrePay();
                                    prepayInfo = (OrderPrepayInfo)Session["SHOPPING_ORDER_PREPAYINFO"];
                                }
                                Int32 templateID = shippingWayInfo.Template_ID;
                                // Region is passed as 0, so between calls only the total weight
                                // and the shipping way's template change the result.
                                Int32 regionID = 0;
                                decimal shippingCosts = 0.0M;
                                if (SaleHelper.CaculateShippingCosts(prepayInfo.TotalWeight, regionID, templateID/*用配送方式对应的运费模板计算运费*/,
                                    out shippingCosts, out returnMsg))
                                {
                                    List<ActivityResult> resultList = null;
                                    // Activities are applied to the session prepay info; any
                                    // result flagged Is_Shipping_Free sets the freight to zero and
                                    // the loop stops at the first such result.
                                    ActivityAPI.ApplyActivities(HttpContext.Current, prepayInfo, out resultList);
                                    // 如果由于活动而导致免运费，则运费做相应处理
                                    if (resultList != null)
                                    {
                                        foreach (ActivityResult result in resultList)
                                        {
                                            if (result.Is_Shipping_Free)
                                            {
                                                shippingCosts = 0.0M;
                                                break;
                                            }
                                        }
                                    }

                                    // 更新会话中预订单详情
                                    decimal oldShippingCosts = prepayInfo.ShippingCosts;

                                    // The old freight is removed before the new one is added, so
                                    // repeated calls never stack freight. Example: charges 120.00
                                    // with old freight 10.00 and new freight 15.00 gives 120.00 -
                                    // 10.00 + 15.00 = 125.00.
                                    prepayInfo.OrderCharges = prepayInfo.OrderCharges - oldShippingCosts + shippingCosts;
                                    prepayInfo.ShippingCosts = shippingCosts;
                                    Session["SHOPPING_ORDER_PREPAYINFO"] = prepayInfo;
                                }
                                // 返回运算结果
                                Response.Write("{\"shippingCosts\":\"" + shippingCosts.ToString("F2") + "\", \"orderCharges\":\"" + prepayInfo.OrderCharges.ToString("F2") + "\"}");
                            }
                            Response.End(); break;
                        }
                    // On success the reply is "ok|" followed by the new order ID. On failure
                    // control falls through to ResponseError with the message from Save, which
                    // mostly begins with "01|".
                    case "save":
                        {
                            // 保存订单
                            Int32 orderID = 0;
                            isOk = Save(out orderID, out errorInfo);
                            if (isOk == true)
                            {
                                Response.Write("ok|" + orderID);
                                Response.End();
                            }
                            break;
                        }
                }

                // Reached when save fails or act matches no case; both leave isOk false, so the
                // error reply is sent, and an unmatched act passes errorInfo as null.
                if (isOk)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }
            }

            // 活动ID
            activityID = context.GetIntFromQueryString("activityID");
            if (activityID == -1)
            {//如果ID不合法
                Response.Write("参数[activityID]的值无效！");
                Response.End();
            }

            // Only -1 is rejected here; a zero quantity passes on to the later checks.
            quantity = context.GetIntFromQueryString("quantity");
            if (quantity == -1)
            {//如果ID不合法
                Response.Write("参数[quantity]的值无效！");
                Response.End();
            }

            // Read on every request, including postbacks and AJAX calls that get this far.
            SKUID = Request.Form["SKUID"];

            // Validation and binding happen only on the first GET. Postbacks skip them, so
            // productInfo, SKU and the lists are not rebuilt then.
            if (!this.Page.IsPostBack)
            {
                // 隐藏内容区
                divNote.Visible = false;
                divMain.Visible = false;

                // 参数验证
                activityInfo = activity.GetEntity(activityID);
                // Each check below shows its message in divNote and returns with divMain still
                // hidden, so the first failing check is the only one reported.
                if (activityInfo == null || activityInfo.Activity_ID == 0)
                {
                    divNote.Visible = true;
                    divNote.InnerHtml = "该活动不存在或已经删除！";
                    return;
                }

                // The activity must have status "1", and the current server-local time must lie
                // between the begin and end dates, both ends inclusive.
                if (activityInfo.Activity_Status != "1")
                {
                    divNote.Visible = true;
                    divNote.InnerHtml = "抢购活动未开启！";
                    return;
                }
                if (activityInfo.Activity_Begin_Date > System.DateTime.Now)
                {
                    divNote.Visible = true;
                    divNote.InnerHtml = "抢购活动尚未开始！";
                    return;
                }
                if (activityInfo.Activity_End_Date < System.DateTime.Now)
                {
                    divNote.Visible = true;
                    divNote.InnerHtml = "抢购活动已结束！";
                    return;
                }
                // Only the requested quantity is compared with the per-user limit. Example:
                // Limit_Quantity 2 and quantity 3 is rejected, while quantity 2 passes.
                if (quantity > activityInfo.Limit_Quantity)
                {
                    divNote.Visible = true;
                    divNote.InnerHtml = "每个用户只能购买 " + activityInfo.Limit_Quantity + " 件!";
                    return;
                }


                // SKUList on the loaded product is read just below to match the posted SKUID.
                productInfo = product.GetEntity(activityInfo.Product_ID, false, false, true);
                // The SKU match is an exact, case-sensitive string compare and is required only
                // when Is_Has_SKU is "1" and the list is non-empty.
                if (productInfo != null && productInfo.Is_Has_SKU == "1" && productInfo.SKUList.Count > 0)
                {
                    // 验证SKUID有效性
                    bool skuMatched = false;
                    foreach(SKUInfo entity in productInfo.SKUList)
                    {
                        if (entity.SKU_ID == SKUID)
                        {
                            SKU = entity.SKU;
                            SKU_Content = entity.SKU_Content;
                            skuMatched = true;
                            break;
                        }
                    }
                    if (!skuMatched)
                    {
                        divNote.Visible = true;
                        divNote.InnerHtml = "所选商品规格无效！";
                        return;
                    }
                }

                // Remaining stock is total minus already ordered. Example: Total_Quantity 100 and
                // Ordered_Quantity 97 leave 3, so quantity 4 is rejected and quantity 3 passes.
                int remainCount = activityInfo.Total_Quantity - activityInfo.Ordered_Quantity;
                if (remainCount < quantity)
                {
                    divNote.Visible = true;
                    divNote.InnerHtml = "商品剩余数量不足！";
                    return;
                }

                // The null check comes after the SKU block, which guards null on its own, so a
                // missing product reaches this message.
                if (productInfo == null || productInfo.Product_ID == 0)
                {
                    divNote.Visible = true;
                    divNote.InnerHtml = "该商品不存在或已删除！";
                    return;
                }
                if (productInfo.Status == PRINENOR.Modules.Shop.Core.Enums.Product.Status.OffShelf)
                {
                    divNote.Visible = true;
                    divNote.InnerHtml = "该商品已下架！";
                    return;
                }
                if (productInfo.Status == PRINENOR.Modules.Shop.Core.Enums.Product.Status.Unpublished)
                {
                    divNote.Visible = true;
                    divNote.InnerHtml = "该商品暂未发布！";
                    return;
                }

                // From here the form is shown. The loaders below must keep their order because
                // PrePay sums shoppingCartItemList, which LoadShppingCartProducts fills from
                // productInfo and activityInfo.
                divMain.Visible = true;

                // 加载该会员的收货地址
                LoadMemberAddressList();
                // Prefills the receiver fields from the default address. Without one, it falls
                // back to the member's name and the mobile number on the member record.
                if (defaultAddrInfo != null && defaultAddrInfo.RID != 0)
                {
                    txtName.Text = defaultAddrInfo.Customer_Name;
                    txtPhone.Text = defaultAddrInfo.Customer_Phone;
                    txtMobileNo.Text = defaultAddrInfo.Customer_Mobile;
                    txtAddress.Text = defaultAddrInfo.Address;
                }
                else
                {
                    txtName.Text = MemberName;
                    var memberBasic = BizComponents.Member.API.Member.GetEntity(MemberID);
                    if (memberBasic != null)
                    {
                        txtMobileNo.Text = memberBasic.MobileNo;
                    }
                }
                // 显示支付方式列表
                LoadPayments();

                // 显示配送方式列表
                LoadShippingWays();

                // 显示购物车列表
                LoadShppingCartProducts();

                // 预结算
                PrePay();
            }
        }

        /// <summary>
        /// 加载该会员的收货地址
        /// </summary>
        private void LoadMemberAddressList()
        {
            // Fetches the first page of 10 named addresses, newest first. Single quotes in
            // MemberID are doubled to keep the SQL literal intact, e.g. a'b becomes a''b.
            System.Data.DataTable dt = PRINENOR.BizComponents.Member.API.Member.GetShippingAddressDataList(1, 10, "MemberID='" + (MemberID ?? string.Empty).Replace("'", "''") + "' AND Address_Name<>''", "RID DESC");
            rpAddr.DataSource = dt;
            rpAddr.DataBind();

            // 找出默认地址
            String val;
            // The first row marked Is_Default "1" wins; later defaults are ignored.
            foreach (System.Data.DataRow row in dt.Rows)
            {
                val = row["Is_Default"].ToString();
                if (val == "1")
                {
                    defaultAddrInfo = PRINENOR.BizComponents.Member.API.Member.ConvertShippingAddressDataRowToEntity(row);
                    break;
                }
            }
            // With no marked default, the first row is used, which is the newest one because of
            // the RID DESC order.
            if (defaultAddrInfo == null && dt != null && dt.Rows.Count > 0)
            {
                defaultAddrInfo = PRINENOR.BizComponents.Member.API.Member.ConvertShippingAddressDataRowToEntity(dt.Rows[0]);
            }
        }

        /// <summary>
        /// Binds enabled payment types for PC-only or both device types with Transaction_Type '1',
        /// in Order_Index order. ToString("d") writes each enum as its numeric value.
        /// </summary>
        private void LoadPayments()
        {
            Payment pay = new Payment();
            System.Data.DataTable dt = pay.GetDataList("Shop_Payment_Status='1' AND (Support_Device_Type='" + PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PaymentSupportDeviceType.OnlyPC.ToString("d") + "' OR Support_Device_Type='" + PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PaymentSupportDeviceType.Both.ToString("d") + "') AND Transaction_Type='1'", "Order_Index ASC");
            rpPayment.DataSource = dt;
            rpPayment.DataBind();
        }

        /// <summary>
        /// Binds enabled shipping ways in Order_Index order; their IDs are what the freight action
        /// and Save parse as integers.
        /// </summary>
        private void LoadShippingWays()
        {
            ShippingWay shippingWay = new ShippingWay();
            System.Data.DataTable dt = shippingWay.GetDataList("Status='1'", "Order_Index ASC");
            rpShippingWay.DataSource = dt;
            rpShippingWay.DataBind();
        }

        /// <summary>
        /// Builds the one order line from the activity price, not the product price. Costs equals
        /// Price times Quantity and Charges equals Costs, so Discounts is always 0. Example: price
        /// 9.90 and quantity 2 give Costs and Charges of 19.80.
        /// </summary>
        private void LoadShppingCartProducts()
        {
            string returnMsg = null;
            ShoppingCart cart = ShoppingCart.TakeCart(MemberID, null, out returnMsg);
            ShoppingCartItemInfo info = new ShoppingCartItemInfo();
            info.Cart_ID = cart.cart.RID;
            info.SKU_ID = SKUID;
            info.SKU = SKU;
            info.SKU_Content = SKU_Content;
            info.Product_Category = productInfo.ProductCategory_ID.ToString();
            info.Brand_ID = productInfo.Brand_ID;
            info.Product_ID = productInfo.Product_ID;
            info.Product_Code = productInfo.Product_Code;
            info.Product_Name = productInfo.Product_Name;
            info.Unit = productInfo.Unit;
            info.Price = activityInfo.Price;
            info.Quantity = quantity;
            info.Costs = info.Price * info.Quantity;
            info.Charges = info.Costs;
            info.Discounts = info.Costs - info.Charges;
            info.Discount_Desc = "抢购（活动ID:" + activityInfo.Activity_ID.ToString() + "）";
            info.Weight = productInfo.Weight;
            info.Product_Image = productInfo.Product_Image1;
            info.Activity_ID = activityInfo.Activity_ID;
            // The same "2" code is written as Order_Type in Save.
            info.Activity_Type = "2";
            info.Add_Date = DateTime.Now;

            // The list from the cart is emptied and given only the flash-sale item, so rpProducts
            // and PrePay see just that line.
            this.shoppingCartItemList = cart.GetItems();
            shoppingCartItemList.Clear();
            shoppingCartItemList.Add(info);

            rpProducts.DataSource = shoppingCartItemList;
            rpProducts.DataBind();
        }

        /// <summary>
        /// Sums item charges and weight times quantity, with every other cost and discount at zero,
        /// so OrderCharges equals ProductCosts until the freight action adjusts it. Example: one
        /// line with Charges 19.80, weight 0.5 and quantity 2 gives TotalWeight 1.0 and
        /// OrderCharges 19.80.
        /// </summary>
        private void PrePay()
        {
            orderPrepayInfo = new OrderPrepayInfo();
            orderPrepayInfo.Products = shoppingCartItemList;
            orderPrepayInfo.ProductCosts = orderPrepayInfo.Products.Sum(p => p.Charges);
            orderPrepayInfo.TotalWeight = orderPrepayInfo.Products.Sum(p => p.Weight * (int)p.Quantity);

            orderPrepayInfo.ShippingCosts = 0.0M;
            orderPrepayInfo.PaymentCosts =  0.0M;
            orderPrepayInfo.CouponDiscounts = 0.0M;
            orderPrepayInfo.ActivityDiscounts = 0.0M;

            orderPrepayInfo.OrderCharges = orderPrepayInfo.ProductCosts + orderPrepayInfo.ShippingCosts + orderPrepayInfo.PaymentCosts - orderPrepayInfo.CouponDiscounts - orderPrepayInfo.ActivityDiscounts;

            // This session key is shared with the freight action and Save, and Save clears it
            // after a successful order.
            Session["SHOPPING_ORDER_PREPAYINFO"] = orderPrepayInfo;
        }

        /// <summary>
        /// Runs three stages in order: validate and build the order, save a new shipping address,
        /// then create the order. Any failure returns false with errorInfo set, and success returns
        /// true with orderID.
        /// </summary>
        private bool Save(out Int32 orderID, out String errorInfo)
        {
            orderID = 0;
            errorInfo = string.Empty;

            // 检查是否存在预结算会话信息
            if (Session["SHOPPING_ORDER_PREPAYINFO"] == null)
            {
                errorInfo = "01|预结算会话信息已丢失，请尝试刷新页面后重新提交！";
                return false;
            }
            // All amounts come from this session object, not the form, so the saved totals are
            // those from PrePay and the last freight call.
            OrderPrepayInfo prepayInfo = (OrderPrepayInfo)Session["SHOPPING_ORDER_PREPAYINFO"];

            // 整理校验并转化数据
            OrderInfo orderInfo = new OrderInfo();
            try
            {
                //收集传过来的数据
                string payment = Request.Form["payment"];
                string shippingWay = Request.Form["shippingWay"];
                // The receiver name, invoice title and detailed address are HTML-encoded before
                // validation and storage, and the customer message is encoded through
                // StringHelper.
                string sTxtName = Server.HtmlEncode(Request.Form["txtName"]);
                string sTxtMobileNo = Request.Form["txtMobileNo"];
                string sTxtPhone = Request.Form["txtPhone"];
                string txtEmail = string.Empty;
                string invoice = Request.Form["invoice"];
                string sTxtInvoiceInfo = Server.HtmlEncode(Request.Form["txtInvoiceInfo"]);
                string sTxtCustomerMsg = StringHelper.HtmlEncode(Request.Form["txtCustomerMsg"]);

                string sProvinceCode = string.Empty;
                string sProvinceName = string.Empty;
                string sCityCode = string.Empty;
                string sCityName = string.Empty;
                string sDistrictCode = string.Empty;
                string sDistrictName = string.Empty;

                string txtAddress = Server.HtmlEncode(Request.Form["txtAddress"]);
                // Province, city and zone are posted as "code|name". For "A|B" the code is A and
                // the name is B. A value without '|' makes the [1] index throw, which the catch
                // below reports as a data error.
                string province = Request.Form["province1"];
                string city = Request.Form["city1"];
                string zone = Request.Form["zone1"];

                // 如果是选择的地址，则服务器端先采集所有地址相关信息，以便根据地址进行配送费用的计算
                if (!string.IsNullOrEmpty(province))
                {
                    sProvinceCode = province.Split('|')[0];
                    sProvinceName = province.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(city))
                {
                    sCityCode = city.Split('|')[0];
                    sCityName = city.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(zone))
                {
                    sDistrictCode = zone.Split('|')[0];
                    sDistrictName = zone.Split('|')[1];
                }

                // 开始为订单对象赋值
                if (string.IsNullOrEmpty(MemberID))
                {
                    // Checks run in a fixed order and stop at the first failure, each with a "01|"
                    // prefixed message.
                    errorInfo = "01|订购人[MemberID]的值为空！";
                    return false;
                }

                if (string.IsNullOrEmpty(sTxtName))
                {
                    errorInfo = "01|收货人不能为空！";
                    return false;
                }
                if (string.IsNullOrEmpty(sTxtMobileNo))
                {
                    errorInfo = "01|收货人手机号不能为空！";
                    return false;
                }
                if (string.IsNullOrEmpty(sProvinceName))
                {
                    errorInfo = "01|收货地址：省份 不能为空！";
                    return false;
                }
                if (string.IsNullOrEmpty(sCityName))
                {
                    errorInfo = "01|收货地址：城市 不能为空！";
                    return false;
                }
                if (string.IsNullOrEmpty(sDistrictName))
                {
                    errorInfo = "01|收货地址：区/县 不能为空！";
                    return false;
                }
                if (string.IsNullOrEmpty(txtAddress))
                {
                    errorInfo = "01|收货人详细地址不能为空！";
                    return false;
                }

                if (string.IsNullOrEmpty(shippingWay))
                {
                    errorInfo = "01|没有指定配送方式！";
                    return false;
                }
                if (string.IsNullOrEmpty(payment))
                {
                    errorInfo = "01|没有指定支付方式！";
                    return false;
                }
                // An invoice title is required only when invoice is "1".
                if (invoice == "1" && string.IsNullOrEmpty(sTxtInvoiceInfo))
                {
                    errorInfo = "01|如果需要发票，则必须指定发票抬头！";
                    return false;
                }


                // The order number is the local time to the millisecond, 17 digits.
                orderInfo.Order_No = System.DateTime.Now.ToString("yyyyMMddHHmmssfff");
                orderInfo.Order_Type = "2";  //2、抢购订单   
                orderInfo.MemberID = MemberID;
                orderInfo.Member_Name = MemberName;

                orderInfo.Order_Charges = prepayInfo.OrderCharges;
                orderInfo.Product_Costs = prepayInfo.ProductCosts;
                orderInfo.Shipping_Costs = prepayInfo.ShippingCosts;
                orderInfo.Payment_Costs= prepayInfo.PaymentCosts;
                orderInfo.Other_Costs=prepayInfo.OtherCosts;
                orderInfo.Coupon_Discounts=prepayInfo.CouponDiscounts;
                orderInfo.Activity_Discounts = prepayInfo.ActivityDiscounts;

                orderInfo.PayType_Code = payment;
                // The payment code is looked up twice: the shop entity supplies the name and
                // transaction type, and the system-basic entity supplies the payment interface ID.
                PRINENOR.Modules.Shop.Core.Models.Sale.PaymentInfo payTypeInfo = new Payment().GetEntity(orderInfo.PayType_Code);
                if (payTypeInfo == null || string.IsNullOrEmpty(payTypeInfo.PayType_Code))
                {
                    errorInfo = "01|代码为 " + orderInfo.PayType_Code + " 的支付方式不存在！";
                    return false;
                }
                var payment0 = BizComponents.SystemBasic.DataInterface.Payment.GetEntity(payTypeInfo.PayType_Code);
                orderInfo.PayType_Name = payTypeInfo.PayType_Name;
                orderInfo.Payment_Interface_ID = payment0.Payment_Interface_ID;
                // Transaction type "2" (online) later sets WaitPay and "1" (offline) sets
                // WaitConfirm. Any other value throws, and the catch below turns it into an error
                // message.
                if (payTypeInfo.Transaction_Type == "2")
                {
                    orderInfo.OrderTransaction_Type = "2";   //2、线上支付订单
                }
                else if (payTypeInfo.Transaction_Type == "1")
                {
                    orderInfo.OrderTransaction_Type = "1";   //1、线下支付订单
                }
                else
                {
                    throw new Exception("未知的Transaction_Type值：" + payTypeInfo.Transaction_Type);
                }
                orderInfo.Is_Payed = "0";  //0、未支付   1、已支付
                orderInfo.Payed_Date = DateHelper.NULL_DATE;
                orderInfo.PaymentPlat_Trade_No = string.Empty;

                orderInfo.ShippingWay_ID = shippingWay;
                // A non-numeric shipping way value makes int.Parse throw, which is reported
                // through the catch below.
                PRINENOR.BizComponents.SystemBasic.Entities.Models.ShippingWayInfo shippingWayInfo = PRINENOR.BizComponents.SystemBasic.DataInterface.ShippingWay.GetEntity(int.Parse(orderInfo.ShippingWay_ID));
                if (shippingWayInfo == null || shippingWayInfo.Way_ID == 0)
                {
                    errorInfo = "01|代码为 " + orderInfo.ShippingWay_ID + " 的配送方式不存在！";
                    return false;
                }
                orderInfo.ShippingWay_Name = shippingWayInfo.Way_Name;
                orderInfo.Weight = prepayInfo.TotalWeight;
                orderInfo.ShippingChargeTemplate_ID = shippingWayInfo.Template_ID;

                orderInfo.ShipTo_Customer_Name = sTxtName;
                orderInfo.ShipTo_Customer_Mobile = sTxtMobileNo;
                orderInfo.ShipTo_Customer_Phone = sTxtPhone;
                orderInfo.ShipTo_Customer_Email = txtEmail;
                orderInfo.ShipTo_Province_Code = sProvinceCode;
                orderInfo.ShipTo_Province_Name = sProvinceName;
                orderInfo.ShipTo_City_Code = sCityCode;
                orderInfo.ShipTo_City_Name = sCityName;
                orderInfo.ShipTo_District_Code = sDistrictCode;
                orderInfo.ShipTo_District_Name = sDistrictName;
                orderInfo.ShipTo_Address = txtAddress;
                orderInfo.Express_Company_Code = string.Empty;
                orderInfo.Express_Company_Name = string.Empty;
                orderInfo.Express_TrackingNo = string.Empty;
                orderInfo.Is_Shipped = "0";
                orderInfo.Shipped_Date = DateHelper.NULL_DATE;

                // Activity ID and name come from the hidden form fields; a missing ID makes
                // int.Parse throw and the save stops with a data error.
                orderInfo.Activity_ID = int.Parse(Request.Form["hfActivityID"]);
                orderInfo.Activity_Name = Request.Form["hfActivityName"];

                orderInfo.Coupon_No = string.Empty;
                orderInfo.Coupon_Face_Value = 0;
                orderInfo.Is_Need_Invoice = invoice;
                orderInfo.Invoice_Info = sTxtInvoiceInfo;
                orderInfo.Customer_Msg = sTxtCustomerMsg;
                orderInfo.Print_Count = 0;

                if (orderInfo.OrderTransaction_Type == "2")
                {
                    orderInfo.Order_Status = PRINENOR.Modules.Shop.Core.Enums.Order.Status.WaitPay;
                }
                else if (orderInfo.OrderTransaction_Type == "1")
                {
                    orderInfo.Order_Status = PRINENOR.Modules.Shop.Core.Enums.Order.Status.WaitConfirm;
                }
                else
                {
                    throw new Exception("未知的交易类型：" + orderInfo.OrderTransaction_Type);
                }
                orderInfo.Close_Reason = string.Empty;
                orderInfo.Is_Reviewed = "0";
                orderInfo.Is_Refund_Post = "0";
                orderInfo.Refund_Post_Date = DateHelper.NULL_DATE;
                orderInfo.Refund_No = string.Empty;
                orderInfo.Refund_Type = string.Empty;
                orderInfo.Is_Refund_Approved = string.Empty;
                orderInfo.Is_Refunded = "0";
                orderInfo.Refund_Date = DateHelper.NULL_DATE;
                orderInfo.Refund_Amount = 0;
                orderInfo.Create_Date = System.DateTime.Now;

                // 订单明细数据赋值
                OrderItemInfo orderItem = null;
                // Each session product is copied field by field into an order line. An empty
                // product list is rejected right after the loop.
                foreach (ShoppingCartItemInfo p in prepayInfo.Products)
                {
                    orderItem = new OrderItemInfo();
                    orderItem.SKU_ID = p.SKU_ID;
                    orderItem.SKU = p.SKU;
                    orderItem.SKU_Content = p.SKU_Content;
                    orderItem.Product_Category = p.Product_Category;
                    orderItem.Product_ID = p.Product_ID;
                    orderItem.Product_Code = p.Product_Code;
                    orderItem.Product_Name = p.Product_Name;
                    orderItem.Unit = p.Unit;
                    orderItem.Price = p.Price;
                    orderItem.Quantity = p.Quantity;
                    orderItem.Costs = p.Costs;
                    orderItem.Discounts = p.Discounts;
                    orderItem.Charges = p.Charges;
                    orderItem.Discount_Desc = p.Discount_Desc;
                    orderItem.Weight = p.Weight;
                    orderItem.Product_Image = p.Product_Image;
                    orderItem.Activity_ID = p.Activity_ID;
                    orderItem.Activity_Type = p.Activity_Type;

                    orderInfo.Items.Add(orderItem);
                }
                if (orderInfo.Items.Count == 0)
                {
                    errorInfo = "01|商品清单不能为空！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }


            // 尝试保存客户收货地址
            try
            {
                // A new address is added only when no saved address has exactly the same Address
                // string. A failing lookup stops the save, but a failing add is ignored so the
                // order still goes through.
                bool existsSameAddress = false;

                List<MemberShippingAddressInfo> addrList = BizComponents.Member.API.Member.GetShippingAddressList("MemberID='" + MemberID.Replace("'", "''") +"'", "RID DESC");
                if (addrList != null && addrList.Count > 0)
                {
                    foreach (MemberShippingAddressInfo expr in addrList)
                    {
                        if (expr.Address == orderInfo.ShipTo_Address)
                        {
                            existsSameAddress = true;
                            break;
                        }
                    }
                }

                if (!existsSameAddress)
                {
                    // Address_Name is the first 20 characters of the address. It is never empty
                    // once validated, so LoadMemberAddressList, which skips empty names, will list
                    // this address.
                    MemberShippingAddressInfo addrInfo = new MemberShippingAddressInfo
                    {
                        MemberID = MemberID,
                        Customer_Name = orderInfo.ShipTo_Customer_Name,
                        Customer_Mobile = orderInfo.ShipTo_Customer_Mobile,
                        Customer_Phone = orderInfo.ShipTo_Customer_Phone,
                        Customer_Email = orderInfo.ShipTo_Customer_Email,
                        Province_Code = orderInfo.ShipTo_Province_Code,
                        Province_Name = orderInfo.ShipTo_Province_Name,
                        City_Code = orderInfo.ShipTo_City_Code,
                        City_Name = orderInfo.ShipTo_City_Name,
                        District_Code = orderInfo.ShipTo_District_Code,
                        District_Name = orderInfo.ShipTo_District_Name,
                        Address = orderInfo.ShipTo_Address,
                        Address_Name = orderInfo.ShipTo_Address.Length > 20 ? orderInfo.ShipTo_Address.Substring(0, 20) : orderInfo.ShipTo_Address,
                        Is_Default = "0",
                        Create_Date = System.DateTime.Now
                    };
                    try
                    {
                        string returnMsg = null;
                        BizComponents.Member.API.Member.AddShippingAddress(addrInfo, out returnMsg);
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                errorInfo = "业务逻辑校验失败：" + ex.Message;
                return false;
            }


            // 保存订单
            try
            {
                string returnMsg = null;
                // On success the prepay session is cleared, so a repeated submit fails with the
                // "prepay session lost" message; on failure Create's returnMsg becomes errorInfo.
                if (new Order().Create(orderInfo, this.SystemConfig, this.ShopConfig, out orderID, out returnMsg))
                {
                    #region 清空会话
                    Session["SHOPPING_ORDER_PREPAYINFO"] = null;
                    #endregion

                    return true;
                }
                else
                {
                    errorInfo = returnMsg;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
