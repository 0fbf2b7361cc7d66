/*
 * Renders the gift-shop checkout page and handles its ajax calls, turning the member's cart into
 * an order paid with points. On a first, non-postback load it fills the address drop-down and
 * contact fields and binds the cart rows. PrePay then computes the totals and keeps an
 * OrderPrepayInfo in Session. A later request with act=save reads that Session object back, builds
 * the order from posted form fields and the stored products, and validates it. It then saves the
 * shipping address if its text is new and creates the order. The act=getAddrInfo call returns one
 * of the member's addresses as JSON.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment;
using PRINENOR.Modules.MyCenterMobile.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.GiftShop;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.GiftShop;

namespace PRINENOR.Modules.MyCenterMobile.giftshop
{
    public partial class settle : BasePage_Edit
    {
        #region webform method

        #region Page_Load

        /// <summary>
        /// Set by LoadMemberAddressList to the first row whose Is_Default is "1", or else to the
        /// first row returned. It stays null when the query returns no rows, and Page_Load then
        /// falls back to the member's own name and mobile.
        /// </summary>
        public MemberShippingAddressInfo defaultAddrInfo;
        /// <summary>
        /// Filled by LoadShppingCartProducts and read by PrePay. It is null until the cart is
        /// loaded, so PrePay has to run after the loader.
        /// </summary>
        public List<ShoppingCartItemInfo> shoppingCartItemList;
        /// <summary>
        /// Built by PrePay and also placed in Session, so that Save, which runs on a separate
        /// request, reads the same products and totals.
        /// </summary>
        public OrderPrepayInfo orderPrepayInfo;

        protected void Page_Load(object sender, EventArgs e)
        {
            //默认取出购物车记录到Session中，如有则不加载，防止在这之前没加载到Session中
            string errorInfo = null;
            // The returned cart and errorInfo are not read in this method. Only the call itself
            // matters here, and it happens before either branch runs.
            ShoppingCart shoppingCart = ShoppingCart.TakeCart(this.MemberID, null, out errorInfo);

            #region ajax

            // A non-empty act puts the request into ajax mode, and the return at the end of this
            // block skips the normal page rendering.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool ifSuccessful = false;
                string jsonResult = null;
                string result = string.Empty;

                switch (act)
                {
                    case "save":    //保存
                        // Save reports the new numeric order ID through jsonResult, so a
                        // successful save answers with the text ok| followed by that ID.
                        ifSuccessful = Save(out result, out jsonResult);
                        break;
                    case "getAddrInfo":    //地址修改
                        {
                            // The address is written only when it exists and belongs to the
                            // current member; otherwise the response body is empty. Response.End
                            // stops the request in both cases, so the shared result handling below
                            // is not reached.
                            int addrID = Int32.Parse(Request["addrID"]);
                            MemberShippingAddressInfo shippingAddress = Member.GetShippingAddressEntity(addrID);
                            if (null != shippingAddress && shippingAddress.RID != 0 && shippingAddress.MemberID == this.MemberID)
                            {
                                string json = JSONHelper.ToJson(shippingAddress);
                                Response.Write(json);
                            }

                            Response.End();
                        }
                        break;
                    // An unrecognised act leaves ifSuccessful false and result empty, so it falls
                    // through to ResponseError with an empty message.
                    default:
                        break;
                }
                if (ifSuccessful)
                {
                    Response.Write("ok|" + jsonResult);
                    Response.End();
                    return;
                }

                if (string.IsNullOrEmpty(act))
                {
                    result = "未知的参数值：act=" + act;
                }
                // After a failed save this carries Save's message, for example one of the
                // validation texts that start with "01|".
                this.ResponseError(result);
                return;
            }

            #endregion

            #region normal

            // The fields are filled only on the first load, so values the user edits are not
            // overwritten on postback.
            if (!this.Page.IsPostBack)
            {
                //加载会员地址
                LoadMemberAddressList();
                // With no stored address, the name comes from the logged-in member and the mobile
                // from the member record, while phone and address stay empty.
                if (null != defaultAddrInfo && defaultAddrInfo.RID != 0)
                {
                    this.txtName.Text = defaultAddrInfo.Customer_Name;
                    this.txtPhone.Text = defaultAddrInfo.Customer_Phone;
                    this.txtMobileNo.Text = defaultAddrInfo.Customer_Mobile;
                    this.txtAddress.Text = defaultAddrInfo.Address;
                }
                else
                {
                    this.txtName.Text = this.MemberName;

                    MemberBasicInfo memberBasicInfo = Member.GetEntity(MemberID);
                    if (null != memberBasicInfo)
                    {
                        this.txtMobileNo.Text = memberBasicInfo.MobileNo;
                    }
                }
                //绑定数据
                this.LoadShppingCartProducts();
                // This call must follow LoadShppingCartProducts because PrePay reads
                // shoppingCartItemList.
                this.PrePay();
            }

            #endregion
        }

        private void LoadShppingCartProducts()
        {
            string errorInfo = null;
            // TakeCart is called again here because the cart from Page_Load was kept only in a
            // local variable.
            ShoppingCart shoppingCart = ShoppingCart.TakeCart(this.MemberID, null, out errorInfo);
            shoppingCartItemList = shoppingCart.GetItems();
            rpMain.DataSource = shoppingCartItemList;
            rpMain.DataBind();
        }

        private void LoadMemberAddressList()
        {
            // Requests page 1 with a page size of 10 of this member's addresses that have a
            // non-empty Address_Name, newest RID first. So at most 10 rows appear in the list, and
            // only those are searched for a default.
            DataTable resDt = Member.GetShippingAddressDataList(1, 10, "MemberID='" + MemberID + "' AND Address_Name<>''", "RID DESC");

            ddlAddrList.DataSource = resDt;
            ddlAddrList.DataTextField = "Address";
            ddlAddrList.DataValueField = "RID";
            ddlAddrList.DataBind();
            // The placeholder is inserted after DataBind so the binding does not replace it. Its
            // empty value stands for no selection.
            ddlAddrList.Items.Insert(0, new ListItem("常用收货地址", ""));

            //获取默认收货地址：如果不为空则将收件人信息、收获地址赋值到页面
            string isDefault;
            // Takes the first row whose Is_Default text is "1". Because the rows are sorted by RID
            // DESC, this is the newest default among the rows fetched.
            foreach (DataRow dataRow in resDt.Rows)
            {
                isDefault = dataRow["Is_Default"].ToString();
                if (isDefault == "1")
                {
                    defaultAddrInfo = Member.ConvertShippingAddressDataRowToEntity(dataRow);
                    break;
                }
            }

            // With no default row, the first row, which is the newest address, is used as the
            // default.
            if (null == defaultAddrInfo && null != resDt && resDt.Rows.Count > 0)
            {
                defaultAddrInfo = Member.ConvertShippingAddressDataRowToEntity(resDt.Rows[0]);
            }
        }

        #endregion

        #region 预结算，计算费用等信息，缓存到Session中

        private void PrePay()
        {
            orderPrepayInfo = new OrderPrepayInfo();
            orderPrepayInfo.Products = shoppingCartItemList;
            // ProductCosts is the sum of the line Amounts; for example, lines of 30 and 20 give
            // 50.
            orderPrepayInfo.ProductCosts = orderPrepayInfo.Products.Sum(p => p.Amount);

            // Shipping, payment fees and both discounts are set to zero here, so OrderCharges
            // equals ProductCosts: 50 + 0 + 0 - 0 - 0 = 50. OtherCosts and TotalWeight are not
            // set.
            orderPrepayInfo.ShippingCosts = 0.0M;

            orderPrepayInfo.PaymentCosts = 0.0M;
            orderPrepayInfo.CouponDiscounts = 0.0M;
            orderPrepayInfo.ActivityDiscounts = 0.0M;

            orderPrepayInfo.OrderCharges = orderPrepayInfo.ProductCosts + orderPrepayInfo.ShippingCosts + orderPrepayInfo.PaymentCosts - orderPrepayInfo.CouponDiscounts - orderPrepayInfo.ActivityDiscounts;

            //订单预结算信息存入Session，方便提交时去用
            Session["GIFTSHOP_SHOPPING_ORDER_PREPAYINFO"] = orderPrepayInfo;
        }

        #endregion

        #region 保存

        /// <summary>
        /// 执行结算操作
        /// </summary>
        /// <param name="errorInfo">错误信息</param>
        /// <param name="bizNo">订单ID</param>
        /// <returns>true:执行成功；false:失败</returns>
        private bool Save(out string errorInfo, out string bizNo)
        {
            // Both outs start empty so that every early return leaves them defined. bizNo gets a
            // value only once Order.Create has been reached.
            errorInfo = string.Empty;
            bizNo = string.Empty;

            //1.从预结算中赋值
            if (null == Session["GIFTSHOP_SHOPPING_ORDER_PREPAYINFO"])
            {
                errorInfo = "01|预结算会话信息已丢失，请尝试刷新页面后重新提交！";
                return false;
            }
            // Products and totals come from the Session object that PrePay stored, not from the
            // cart at submit time, so cart changes made after the page was rendered are not seen
            // here.
            OrderPrepayInfo orderPrepayInfo = (OrderPrepayInfo)Session["GIFTSHOP_SHOPPING_ORDER_PREPAYINFO"];

            OrderInfo orderInfo = new OrderInfo();
            try
            {
                orderInfo.MemberID = this.MemberID;
                orderInfo.Member_Name = this.MemberName;
                // The order total is the prepay total. Freight is zero and the payment type is
                // points.
                orderInfo.Order_Costs = orderPrepayInfo.OrderCharges;

                orderInfo.Freight = 0.0M;
                // The enum value is stored as its decimal text; for example, an underlying value
                // of 3 becomes "3".
                orderInfo.PayType_Code = ((int)PayType.Point).ToString("d");
                orderInfo.PayType_Name = PayTypeConverter.Convert_Value_ToText(orderInfo.PayType_Code);

                orderInfo.Order_TransactionType = ((int)OrderTransactionType.PayFirst).ToString("d");

                orderInfo.Delivery_Code = "";
                orderInfo.Delivery_Name = "";
                // Contact fields are read from the posted form by control name and HTML-encoded
                // before they are stored on the order.
                orderInfo.Customer_Name = Server.HtmlEncode(Request.Form["txtName"]);
                orderInfo.Customer_Mobile = Server.HtmlEncode(Request.Form["txtMobileNo"]);
                orderInfo.Customer_Phone = Server.HtmlEncode(Request.Form["txtPhone"]);
                orderInfo.Customer_Email = "";

                //收货省市地址处理：按"|"拆分出编码与名称
                string province = Request.Form["province1"];
                string city = Request.Form["city1"];
                string zone = Request.Form["zone1"];
                // Each region value is posted as code|name; for example, "A|B" gives code A and
                // name B. A value without '|' makes the [1] index throw, and the catch below turns
                // that into an error message.
                if (!string.IsNullOrEmpty(province))
                {
                    orderInfo.Province_Code = province.Split('|')[0];
                    orderInfo.Province_Name = province.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(city))
                {
                    orderInfo.City_Code = city.Split('|')[0];
                    orderInfo.City_Name = city.Split('|')[1];
                }

                // The district is optional: unlike province and city, it is not checked below.
                if (!string.IsNullOrEmpty(zone))
                {
                    orderInfo.District_Code = zone.Split('|')[0];
                    orderInfo.District_Name = zone.Split('|')[1];
                }
                orderInfo.Address = Server.HtmlEncode(Request.Form["txtAddress"]);

                orderInfo.Order_Status = "107";

                orderInfo.Create_Date = DateTime.Now;

                OrderItemInfo orderItem = null;
                // Each stored cart line is copied field by field into an order item, keeping the
                // Price, Quantity and Amount from prepay time.
                foreach (ShoppingCartItemInfo goods in orderPrepayInfo.Products)
                {
                    orderItem = new OrderItemInfo();
                    orderItem.Item_ID = goods.Item_ID;
                    orderItem.Item_Type = goods.Item_Type;
                    orderItem.Item_Category = goods.Item_Category;
                    orderItem.Item_Code = goods.Item_Code;
                    orderItem.Item_Name = goods.Item_Name;
                    orderItem.Item_Image = goods.Item_Image;
                    orderItem.Unit = goods.Unit;
                    orderItem.Price = goods.Price;
                    orderItem.Quantity = goods.Quantity;
                    orderItem.Amount = goods.Amount;
                    orderInfo.Items.Add(orderItem);
                }

                // Validation runs after the whole order is built and stops at the first failure.
                // The checks run in this order: name, then mobile or phone, then province, city
                // and street address, and finally the item list.
                if (string.IsNullOrEmpty(orderInfo.Customer_Name))
                {
                    errorInfo = "01|[收货人]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(orderInfo.Customer_Mobile) && string.IsNullOrEmpty(orderInfo.Customer_Phone))
                {
                    errorInfo = "01|手机号和固定电话必须填写一项!";
                    return false;
                }

                if (string.IsNullOrEmpty(orderInfo.Province_Code))
                {
                    errorInfo = "01|[收货地址-省份]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(orderInfo.City_Code))
                {
                    errorInfo = "01|[收货地址-城市]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(orderInfo.Address))
                {
                    errorInfo = "01|[收货地址-街道]该项不能为空!";
                    return false;
                }

                {
                    //商品不能为空
                    if (orderInfo.Items.Count == 0)
                    {
                        // Unlike the other checks, this message has no "01|" prefix.
                        errorInfo = "兑换礼品清单不能为空！";
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                //保存会员收货地址
                bool ifExists = false;
                // To find duplicates, only the Address text is compared, against all of the
                // member's saved addresses rather than just the 10 listed on the page. An exact
                // match skips saving.
                List<MemberShippingAddressInfo> memberShippingAddressList = Member.GetShippingAddressList("MemberID='" + MemberID + "'", "RID DESC");
                if (null != memberShippingAddressList && memberShippingAddressList.Count > 0)
                {
                    foreach (MemberShippingAddressInfo item in memberShippingAddressList)
                    {
                        if (item.Address == orderInfo.Address)
                        {
                            ifExists = true;
                            break;
                        }
                    }
                }
                if (!ifExists)
                {
                    // Address_Name is the first 20 characters of the address; for example, a
                    // 25-character address keeps characters 0 to 19. The new address is saved with
                    // Is_Default "0".
                    MemberShippingAddressInfo newShippingAddress = new MemberShippingAddressInfo()
                    {
                        MemberID = this.MemberID,
                        Customer_Name = orderInfo.Customer_Name,
                        Customer_Mobile = orderInfo.Customer_Mobile,
                        Customer_Phone = orderInfo.Customer_Phone,
                        Customer_Email = orderInfo.Customer_Email,
                        Province_Code = orderInfo.Province_Code,
                        Province_Name = orderInfo.Province_Name,
                        City_Code = orderInfo.City_Code,
                        City_Name = orderInfo.City_Name,
                        District_Code = orderInfo.District_Code,
                        District_Name = orderInfo.District_Name,
                        Address = orderInfo.Address,
                        Address_Name = orderInfo.Address.Length > 20 ? orderInfo.Address.Substring(0, 20) : orderInfo.Address,
                        Is_Default = "0",
                        Create_Date = DateTime.Now
                    };
                    // Any failure while storing the address is swallowed, so order creation still
                    // goes ahead.
                    try
                    {
                        string returnAddrRID;
                        Member.AddShippingAddress(newShippingAddress, out returnAddrRID);
                    }
                    catch { }
                }
            }
            catch (Exception e)
            {
                errorInfo = "业务逻辑校验失败：" + e.Message;
                return false;
            }


            try
            {
                Order order = new Order();
                string alertInfo = null;
                int returnOrderID;
                string returnBizNo = string.Empty;

                // Create returns both a numeric order ID and a business number. This method hands
                // back the numeric ID as bizNo, and it does so even when creation fails.
                bool result = order.Create(orderInfo, SystemConfig, out returnOrderID, out returnBizNo, out alertInfo);

                bizNo = returnOrderID.ToString();
                if (result)
                {
                    return true;
                }

                // On failure, the message from Create is passed through unchanged as errorInfo.
                errorInfo = alertInfo;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// 订单预结算信息
    /// </summary>
    [Serializable]
    public class OrderPrepayInfo
    {
        //订单项
        private List<ShoppingCartItemInfo> _Products;
        /// <summary>
        /// Reading Products creates an empty list whenever the field is null, so a read never
        /// returns null. The class is Serializable so that it can be held in Session.
        /// </summary>
        public List<ShoppingCartItemInfo> Products
        {
            get
            {
                if (this._Products == null)
                {
                    this._Products = new List<ShoppingCartItemInfo>();
                }
                return this._Products;
            }
            set { this._Products = value; }
        }

        /// <summary>
        /// 订单金额(扣除订单优惠后的金额)
        /// </summary>
        public decimal OrderCharges { get; set; }

        /// <summary>
        /// 商品金额
        /// </summary>
        public decimal ProductCosts { get; set; }

        /// <summary>
        /// 配送与物流费用
        /// </summary>
        public decimal ShippingCosts { get; set; }

        /// <summary>
        /// 付款手续费用
        /// </summary>
        public decimal PaymentCosts { get; set; }

        /// <summary>
        /// 其他额外费用(费用合集)
        /// </summary>
        public decimal OtherCosts { get; set; }

        /// <summary>
        /// 优惠券优惠
        /// </summary>
        public decimal CouponDiscounts { get; set; }

        /// <summary>
        /// 促销优惠
        /// </summary>
        public decimal ActivityDiscounts { get; set; }

        /// <summary>
        /// 订单总重量
        /// </summary>
        public int TotalWeight { get; set; }
    }
}
