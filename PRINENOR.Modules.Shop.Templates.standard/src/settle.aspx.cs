/*
 * Runs the mobile checkout page for a signed-in member. On first load it fills the consignee
 * fields from the member's default or newest saved address, binds payment methods, shipping ways
 * and cart items, and then builds an OrderPrepayInfo totals object that it keeps in session under
 * "SHOPPING_ORDER_PREPAYINFO". Later Ajax requests, chosen by the "act" query value, read that
 * same session object. "caculateFreight" re-prices shipping and rewrites the order total in it,
 * and "save" turns it plus the posted form into an order. The cart must be loaded into
 * shoppingCartItemList before PrePay runs, because PrePay totals that list. A successful save
 * clears the session entry, so a second save without reloading the page returns the lost-session
 * error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Shop.Core.Models.Sale;
using PRINENOR.Modules.Shop.Core.Business.Sale.OrderSettle;
using PRINENOR.Modules.Shop.Core.Business.Sale.OrderSettle.Models;

namespace PRINENOR.Modules.Shop.Templates.standard
{
	/// <summary>
	/// 商品结算页
	/// </summary>
	public partial class settle : PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage_Member
	{
		/// <summary>
		/// 默认收货地址信息
		/// </summary>
		public MemberShippingAddressInfo defaultAddrInfo = null;

		/// <summary>
		/// 购物车中的商品集合
		/// </summary>
		public List<ShoppingCartItemInfo> shoppingCartItemList = null;

		/// <summary>
		/// 订单预结算信息
		/// </summary>
		public OrderPrepayInfo orderPrepayInfo = null;

		#region 加载来自页面的事件
		/// <summary>
		/// 页初始化事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			//如果是Ajax请求时
			string act = Request.QueryString["act"];
			// Any non-empty act value is handled as an Ajax call. For getAddrInfo, caculateFreight
			// and a successful save, Response.End stops the request inside the switch, so only
			// failed saves and unhandled act values reach the reply logic below.
			if (!string.IsNullOrEmpty(act))
			{
				bool ok = false;	//是否操作成功的标识变量(仅用于Ajax请求时)
				string errorInfo = null;

				switch (act)
				{
					case "getAddrInfo":	//获取用户指定的地址信息
						// A missing or non-numeric addrID makes int.Parse throw.
						int addrID = int.Parse(Request["addrID"]);
						MemberShippingAddressInfo addrInfo = Member.GetShippingAddressEntity(addrID);
						// The address is written back as JSON only when it exists and belongs to
						// the current member; otherwise the response body is empty.
						if (addrInfo != null && addrInfo.RID != 0 && !string.IsNullOrEmpty(MemberID) && addrInfo.MemberID == MemberID)
						{
							string jsonString = JSONHelper.ToJson(addrInfo);
							Response.Write(jsonString);
						}
						Response.End();
						break;

					// Recomputes freight for the chosen shipping way and returns the new freight
					// and total as JSON strings with two decimals, e.g. {"shippingCosts":"12.00",
					// "orderCharges":"112.00"}; an unknown way id gives an empty body.
					case "caculateFreight":	//根据指定的配送方式计算对应的运费
						int shippingWayID = int.Parse(Request["shippingWayID"]);
						ShippingWayInfo shippingWayInfo = PRINENOR.BizComponents.SystemBasic.DataInterface.ShippingWay.GetEntity(shippingWayID);
						if (shippingWayInfo != null && shippingWayInfo.Way_ID != 0)
						{
							//-------获取指定配送方式后的订单金额
							//1、取得购物车商品集合
							//2、计算合计总重量及总数量
							//3、根据当前配置的配置模板、总重量、总数量计算运费
							//4、取得预结算对象(_OrderPrepayInfo)，用新运费更新其中相关属性值，并把新的预结算对象再放入到会话中

							//1、取得购物车商品集合
							errorInfo = null;
							ShoppingCart shoppingCart = ShoppingCart.TakeCart(MemberID, null, out errorInfo);
							// The cart list must be filled here because PrePay below sums
							// shoppingCartItemList, and on an Ajax request the first-load path
							// that normally fills it has not run yet.
							shoppingCartItemList = shoppingCart.GetItems();

							//获取预结算对象
							OrderPrepayInfo orderPrepayInfo = (OrderPrepayInfo)Session["SHOPPING_ORDER_PREPAYINFO"];
							// If the session copy has expired, it is rebuilt from the cart just
							// loaded; PrePay stores the new object in session, so it is read back
							// from there.
							if (orderPrepayInfo == null)
							{
								PrePay();
								orderPrepayInfo = (OrderPrepayInfo)Session["SHOPPING_ORDER_PREPAYINFO"];
							}

							//2、计算合计总重量及总数量
							int templateId = shippingWayInfo.Template_ID;
							// Freight is computed from the prepay object's TotalWeight, this 0 and
							// the shipping way's template id.
							int firstValue = 0;
							// When the calculation fails, the session totals keep the old freight,
							// but the JSON reply below is still written.
							decimal newShippingCharge = 0.00M;

							//3、根据当前配置的配置模板、总重量、总数量计算运费
							bool result = SaleHelper.CaculateShippingCosts(orderPrepayInfo.TotalWeight, firstValue, templateId, out newShippingCharge, out errorInfo);

							//4、取得预结算对象(_OrderPrepayInfo)，用新运费更新其中相关属性值，并把新的预结算对象再放入到会话中
							if (result)
							{
								//设置新的运费
								List<ActivityResult> appliedActivityResults = null;
								// Activities are applied again so that a free-shipping result can
								// override the computed freight; the first such result found
								// zeroes it.
								ActivityAPI.ApplyActivities(HttpContext.Current, orderPrepayInfo, out appliedActivityResults);
								if (appliedActivityResults != null)
								{
									foreach (ActivityResult item in appliedActivityResults)
									{
										if (item.Is_Shipping_Free)
										{
											newShippingCharge = 0.00M;
											break;
										}
									}
								}

								//需要重新计算订单金额
								decimal oldShippingCharge = orderPrepayInfo.ShippingCosts;
								// The total is adjusted by the freight difference instead of being
								// recomputed, so discounts already in OrderCharges are kept; e.g.
								// a total of 110.00 with old freight 10.00 and new freight 15.00
								// becomes 115.00.
								orderPrepayInfo.OrderCharges -= oldShippingCharge;
								orderPrepayInfo.OrderCharges += newShippingCharge;

								//更新预结算中的值
								orderPrepayInfo.ShippingCosts = newShippingCharge;

								//更新会话对象中的预结算对象
								Session["SHOPPING_ORDER_PREPAYINFO"] = orderPrepayInfo;
							}


							//返回Json字符串
							Response.Write("{\"shippingCosts\":\"" + newShippingCharge.ToString("F2") + "\", \"orderCharges\":\"" + orderPrepayInfo.OrderCharges.ToString("F2") + "\"}");
						}
						Response.End();
						break;

					case "save":	//保存订单
						int orderID = 0;
						// On success the reply is "ok|" plus the new order id and the request
						// ends. On failure, errorInfo, usually "01|" plus a message, goes to
						// ResponseError below.
						ok = Save(out orderID, out errorInfo);
						if (ok)
						{
							Response.Write("ok|" + orderID);
							Response.End();
						}
						break;
				}

				if (ok)
				{
					ResponseOk();
				}
				else
				{
					if (string.IsNullOrEmpty(errorInfo))
					{
						// An empty message, as for an act value the switch does not handle, is
						// reported as an unknown act value.
						errorInfo = "未知的参数值：act=" + act;
					}
					ResponseError(errorInfo);
				}
			}

			// First load: fill the consignee fields, bind the lists and build the prepay totals.
			if (!Page.IsPostBack)
			{
				//加载输入信息
				LoadMemberAddressList();	//加载会员地址列表
				// Prefill from the chosen address. With no usable address, fall back to the
				// member's name and mobile number, leaving the phone and address fields blank.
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
					var memberInfo = Member.GetEntity(MemberID);
					if (memberInfo != null)
					{
						txtMobileNo.Text = memberInfo.MobileNo;
					}
				}

				LoadPayments();				//加载支付方式列表
				LoadShippingWays();			//加载配送方式列表
				// Must run before PrePay, which totals the list this sets.
				LoadShppingCartProducts();	//加载购物车商品明细列表

				//---------预结算处理
				PrePay();	//执行预结算并把预结算对象的引用放到会话中
			}
		}
		#endregion

		#region 自定义函数
		/// <summary>
		/// 转义SQL条件中的字符串值
		/// </summary>
		static string EscapeSqlValue(string value)
		{
			// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g.
			// O'Neil becomes O''Neil; null stays null.
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// 加载会员地址列表
		/// </summary>
		void LoadMemberAddressList()
		{
			// Reads page 1, at most 10 rows, of the member's addresses that have a non-empty
			// Address_Name, newest RID first, and binds them to the address list.
			DataTable memberAddrTable = Member.GetShippingAddressDataList(1, 10,
				"MemberID='" + EscapeSqlValue(MemberID) + "' AND Address_Name<>''", "RID DESC");

			rpAddr.DataSource = memberAddrTable;
			rpAddr.DataBind();

			//取得默认地址信息
			foreach (DataRow dr in memberAddrTable.Rows)
			{
				//0-普通地址1-默认地址
				string addr_Station = dr["Is_Default"].ToString(); //获取地址类型
				// Is_Default "1" marks the default address, and the first such row wins.
				if (addr_Station == "1")
				{
					//获取默认地址
					defaultAddrInfo = Member.ConvertShippingAddressDataRowToEntity(dr);
					break;
				}
			}

			//若上面没有找到默认地址，则将地址表中第一行作为默认地址
			if (defaultAddrInfo == null && memberAddrTable != null && memberAddrTable.Rows.Count > 0)
			{
				// With no row flagged as default, the newest address (highest RID, given the sort
				// order) is used.
				defaultAddrInfo = Member.ConvertShippingAddressDataRowToEntity(memberAddrTable.Rows[0]);
			}
		}

		/// <summary>
		/// 加载系统中的支付方式列表
		/// </summary>
		void LoadPayments()
		{
			//手机端支付，需过滤掉PC端的支付方式
			Payment payment = new Payment();
			// Lists only enabled payment methods usable on touch-screen devices or on both device
			// types, ordered by Order_Index. Each enum value is written as its integer digits
			// inside the quoted filter.
			DataTable paymentList = payment.GetDataList(
				"Shop_Payment_Status='1' AND (Support_Device_Type='" + ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PaymentSupportDeviceType.OnlyTouchScreen).ToString("d") + "' OR Support_Device_Type='" + ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PaymentSupportDeviceType.Both).ToString("d") + "')",
				"Order_Index ASC");
			rpPayment.DataSource = paymentList;
			rpPayment.DataBind();
		}
		/// <summary>
		/// 加载系统中的配送方式列表
		/// </summary>
		void LoadShippingWays()
		{
			ShippingWay shippingWay = new ShippingWay();
			// Only shipping ways with Status '1' are listed, ordered by Order_Index.
			DataTable shippingWayList = shippingWay.GetDataList("Status='1'", "Order_Index ASC");
			rpShippingWay.DataSource = shippingWayList;
			rpShippingWay.DataBind();
		}

		/// <summary>
		/// 加载来自购物车的商品信息
		/// </summary>
		void LoadShppingCartProducts()
		{
			//获取购物车商品信息
			string errorInfo = null;
			// TakeCart's error text is not used here; the returned list is kept in
			// shoppingCartItemList for PrePay.
			ShoppingCart shoppingCart = ShoppingCart.TakeCart(MemberID, null, out errorInfo);
			shoppingCartItemList = shoppingCart.GetItems();
			rpProducts.DataSource = shoppingCartItemList;
			rpProducts.DataBind();
		}

		/// <summary>
		/// 做结算前处理
		/// </summary>
		void PrePay()
		{
			// Builds a fresh totals object from shoppingCartItemList on every call and replaces
			// any earlier one, so the caller must load that list first.
			orderPrepayInfo = new OrderPrepayInfo();
			orderPrepayInfo.Products = shoppingCartItemList;
			orderPrepayInfo.ProductCosts = orderPrepayInfo.Products.Sum(p => p.Charges);	//商品总价(直接采用售价，不会再重新取一遍商品价格)
			// Quantity is cast to int before weighting, e.g. weight 0.5 at quantity 3 adds 1.5,
			// while a quantity of 2.5 counts as 2.
			orderPrepayInfo.TotalWeight = orderPrepayInfo.Products.Sum(p => p.Weight * (int)p.Quantity);	//总重量
			// Freight starts at 0 and is set later by the caculateFreight request once a shipping
			// way is chosen.
			orderPrepayInfo.ShippingCosts = 0.00M;		//运费
			orderPrepayInfo.PaymentCosts = 0.00M;		//支付附加费
			orderPrepayInfo.CouponDiscounts = 0.00M;	//优惠券优惠额
			orderPrepayInfo.ActivityDiscounts = 0.00M;	//促销优惠额

			//获取支持的促销列表
			List<ActivityResult> activities = null;
			ActivityAPI.ApplyActivities(HttpContext.Current, orderPrepayInfo, out activities);
			if (activities != null)
			{
				//计算处理活动后的各类优惠总计

				//1、查判是否有包邮的
				//2、处理现金折扣（订货后可以从商品成本折扣和促销优惠折扣中选取一个最大的折扣）
				foreach (ActivityResult item in activities)
				{
					// A free-shipping result only keeps freight at 0. The loop goes on so that
					// discount results after it are still applied.
					if (item.Is_Shipping_Free)
					{
						orderPrepayInfo.ShippingCosts = 0.00M;
						//不能中断循环，因为包邮可能会出现在后面的item
					}
					else
					{
						// Each result with a non-zero rate overwrites the previous one, so the
						// last such activity decides the discount. E.g. goods of 200.00 at rate
						// 0.9 give a discount of 20.00, and with no coupon the total below is
						// 200.00 − 20.00 = 180.00.
						if (item.DiscountRate != 0)
						{
							orderPrepayInfo.ActivityID = item.ActivityID;
							orderPrepayInfo.ActivityName = item.ActivityName;
							orderPrepayInfo.ActivityDiscounts = orderPrepayInfo.ProductCosts - orderPrepayInfo.ProductCosts * item.DiscountRate;
						}
					}
				}
			}

			//计算订单总金额(包括运费、产品成本、支付附加费)
			orderPrepayInfo.OrderCharges = orderPrepayInfo.ProductCosts
				+ orderPrepayInfo.ShippingCosts
				+ orderPrepayInfo.PaymentCosts
				- orderPrepayInfo.CouponDiscounts
				- orderPrepayInfo.ActivityDiscounts;

			//将预定单重新放回会话中
			Session["SHOPPING_ORDER_PREPAYINFO"] = orderPrepayInfo;
		}


		/// <summary>
		/// 保存订单
		/// </summary>
		/// <param name="orderID"></param>
		/// <param name="errorInfo"></param>
		/// <returns></returns>
		bool Save(out int orderID, out string errorInfo)
		{
			// Returns true with the new order id, or false with errorInfo set. Validation messages
			// start with "01|", while exceptions are reported with a prefix naming the stage that
			// failed.
			orderID = 0;
			errorInfo = string.Empty;

			// Amounts come from the session object built by PrePay and updated by caculateFreight,
			// not from the posted form.
			if (Session["SHOPPING_ORDER_PREPAYINFO"] == null)
			{
				errorInfo = "01|预结算会话信息已丢失，请尝试刷新页面后重新提交！";
				return false;
			}
			OrderPrepayInfo prepayInfo = (OrderPrepayInfo)Session["SHOPPING_ORDER_PREPAYINFO"];


			//构造订单信息
			OrderInfo model = new OrderInfo();

			try
			{
				//支付方式及配送方式
				string payType = Request.Form["payment"];
				string shippingWayId = Request.Form["shippingWay"];

				//收货人信息
				string shipTo_Customer_Name = Server.HtmlEncode(Request.Form["txtName"]);
				string shipTo_Customer_Mobile = Request.Form["txtMobileNo"];
				string shipTo_Customer_Phone = Request.Form["txtPhone"];
				string shipTo_Customer_Email = string.Empty;

				//发票信息
				string innvoice = Request.Form["invoice"];
				string invoiceInfo = Server.HtmlEncode(Request.Form["txtInvoiceInfo"]);

				//留言
				string customerMsg = StringHelper.HtmlEncode(Request.Form["txtCustomerMsg"]);

				string shipTo_Province_Code = string.Empty;
				string shipTo_Province_Name = string.Empty;
				string shipTo_City_Code = string.Empty;
				string shipTo_City_Name = string.Empty;
				string shipTo_District_Code = string.Empty;
				string shipTo_District_Name = string.Empty;
				string shipTo_Address = Server.HtmlEncode(Request.Form["txtAddress"]);
				// Region fields are expected as "code|name". A non-empty value without '|' makes
				// the [1] index throw, which the catch below reports as a data assignment and
				// validation failure.
				string province = Request.Form["province1"];
				string city = Request.Form["city1"];
				string district = Request.Form["zone1"];
				if (!string.IsNullOrEmpty(province))
				{
					shipTo_Province_Code = province.Split(new char[] { '|' })[0];
					shipTo_Province_Name = province.Split(new char[] { '|' })[1];
				}
				if (!string.IsNullOrEmpty(city))
				{
					shipTo_City_Code = city.Split(new char[] { '|' })[0];
					shipTo_City_Name = city.Split(new char[] { '|' })[1];
				}
				if (!string.IsNullOrEmpty(district))
				{
					shipTo_District_Code = district.Split(new char[] { '|' })[0];
					shipTo_District_Name = district.Split(new char[] { '|' })[1];
				}

				//数据合法性验证
				if (string.IsNullOrEmpty(MemberID))
				{
					errorInfo = "01|订购人[MemberID]的值为空！";
					return false;
				}

				if (string.IsNullOrEmpty(shipTo_Customer_Name))
				{
					errorInfo = "01|收货人不能为空！";
					return false;
				}
				if (string.IsNullOrEmpty(shipTo_Customer_Mobile))
				{
					errorInfo = "01|收货人手机号不能为空！";
					return false;
				}
				if (string.IsNullOrEmpty(shipTo_Province_Name))
				{
					errorInfo = "01|收货地址：省份 不能为空！";
					return false;
				}
				if (string.IsNullOrEmpty(shipTo_City_Name))
				{
					errorInfo = "01|收货地址：城市 不能为空！";
					return false;
				}
				if (string.IsNullOrEmpty(shipTo_District_Name))
				{
					errorInfo = "01|收货地址：区/县 不能为空！";
					return false;
				}
				if (string.IsNullOrEmpty(shipTo_Address))
				{
					errorInfo = "01|收货人详细地址不能为空！";
					return false;
				}
				if (string.IsNullOrEmpty(shippingWayId))
				{
					errorInfo = "01|没有指定配送方式！";
					return false;
				}
				if (string.IsNullOrEmpty(payType))
				{
					errorInfo = "01|没有指定支付方式！";
					return false;
				}
				// An invoice title is required only when invoice is "1".
				if (innvoice == "1" && string.IsNullOrEmpty(invoiceInfo))
				{
					errorInfo = "01|如果需要发票，则必须指定发票抬头！";
					return false;
				}

				//订单编号是为了方便传递给第三方支付平台做为订单号可以在前台显示订单编号的商批方式以及防止恶意订单号穷举乱穷举
				model.Order_No = DateTime.Now.ToString("yyyyMMddHHmmssfff");	//订单编号
				// The order number above is a 17-digit yyyyMMddHHmmssfff timestamp of the local
				// time.
				model.Order_Type = "1"; //订单类型
				model.MemberID = MemberID;									//买方用户ID
				model.Member_Name = MemberName;								//买方用户名称

				// Money fields are copied unchanged from the prepay object, so Order_Charges
				// already includes the freight and the activity discount.
				model.Order_Charges = prepayInfo.OrderCharges;				//订单总金额
				model.Product_Costs = prepayInfo.ProductCosts;				//商品成本金额总计
				model.Shipping_Costs = prepayInfo.ShippingCosts;			//运费
				model.Payment_Costs = prepayInfo.PaymentCosts;				//支付附加费（比如：帐户余额支付时的手续费）
				model.Other_Costs = prepayInfo.OtherCosts;					//其它金额
				model.Coupon_Discounts = prepayInfo.CouponDiscounts;		//优惠券优惠额
				model.Activity_Discounts = prepayInfo.ActivityDiscounts;	//活动优惠额

				model.PayType_Code = payType;	//支付方式ID

				//------------构造完整的支付方式
				//1、从支付方式查找
				Payment paymentSvcObj = new Payment();
				// The payment code must exist in the shop's payment table; its system-level record
				// is then read to get the payment interface id.
				PRINENOR.Modules.Shop.Core.Models.Sale.PaymentInfo paySysPayInfo = paymentSvcObj.GetEntity(model.PayType_Code);

				if (paySysPayInfo == null || string.IsNullOrEmpty(paySysPayInfo.PayType_Code))
				{
					errorInfo = "01|代码为 " + model.PayType_Code + " 的支付方式不存在！";
					return false;
				}

				//2、从系统级支付方式表中获取数据
				PRINENOR.BizComponents.SystemBasic.Entities.Models.PaymentInfo paymentInfo = PRINENOR.BizComponents.SystemBasic.DataInterface.Payment.GetEntity(paySysPayInfo.PayType_Code);

				model.PayType_Name = paySysPayInfo.PayType_Name;	//支付方式（如：帐户余额支付、网银在线）
				model.Payment_Interface_ID = paymentInfo.Payment_Interface_ID;

				//3、支付方式都是和支付接口绑定的
				if (paySysPayInfo.Transaction_Type == "2") //若等于实时交易
				{
					// Transaction_Type "2" (real-time) and "1" (guaranteed) are copied to the
					// order; any other value throws and is reported as a data assignment and
					// validation failure.
					model.OrderTransaction_Type = "2"; //表示订单交易类型为实时交易
				}
				else if (paySysPayInfo.Transaction_Type == "1") //若等于担保交易
				{
					model.OrderTransaction_Type = "1"; //表示订单交易类型为担保交易
				}
				else
				{
					throw new Exception("未知的Transaction_Type值：" + paySysPayInfo.Transaction_Type);
				}

				model.Is_Payed = "0";	//是否已支付
				model.Payed_Date = DateHelper.NULL_DATE;		//支付时间
				model.PaymentPlat_Trade_No = string.Empty;	//支付平台交易流水号

				//配送方式(如：中铁快运、北京同城快递)
				model.ShippingWay_ID = shippingWayId;
				// A non-numeric way id makes int.Parse throw, caught below; an unknown id returns
				// an "01|" error.
				var shipping = PRINENOR.BizComponents.SystemBasic.DataInterface.ShippingWay.GetEntity(int.Parse(model.ShippingWay_ID));
				if (shipping == null || shipping.Way_ID == 0)
				{
					errorInfo = "01|代码为 " + model.ShippingWay_ID + " 的配送方式不存在！";
					return false;
				}
				model.ShippingWay_Name = shipping.Way_Name;

				model.Weight = prepayInfo.TotalWeight;											//合计总重量（商品A的重量 * 购买量 + 商品B的重量 * 购买量 + ...）
				model.ShippingChargeTemplate_ID = shipping.Template_ID;	//运费模板ID - 就会用模板ID去计算该运费额

				//收货人信息
				model.ShipTo_Customer_Name = shipTo_Customer_Name;		//收货人姓名
				model.ShipTo_Customer_Mobile = shipTo_Customer_Mobile;	//收货人手机
				model.ShipTo_Customer_Phone = shipTo_Customer_Phone;	//收货人座机
				model.ShipTo_Customer_Email = shipTo_Customer_Email;		//收货人Email

				//收货地址信息
				model.ShipTo_Province_Code = shipTo_Province_Code; //收货地址：省
				model.ShipTo_Province_Name = shipTo_Province_Name;
				model.ShipTo_City_Code = shipTo_City_Code;		   //收货地址：市
				model.ShipTo_City_Name = shipTo_City_Name;
				model.ShipTo_District_Code = shipTo_District_Code; //收货地址：区县
				model.ShipTo_District_Name = shipTo_District_Name;
				model.ShipTo_Address = shipTo_Address;			   //详细地址

				//物流信息
				model.Express_Company_Code = string.Empty;	//物流公司代码 (如：ZTKY 代表 中铁快运)
				model.Express_Company_Name = string.Empty;	//物流公司名称 (如：中铁快运)
				model.Express_TrackingNo = string.Empty;	//物流跟踪号
				model.Is_Shipped = "0";	//是否已发货(一旦发货后，将禁止修改订单信息)
				model.Shipped_Date = DateHelper.NULL_DATE;	//发货日期

				//(促销)活动信息
				//添加订单时会显示订单中的活动信息
				model.Activity_ID = prepayInfo.ActivityID; //活动ID
				model.Activity_Name = prepayInfo.ActivityName;//活动名称

				//优惠券信息
				model.Coupon_No = string.Empty;				//优惠券编号
				model.Coupon_Face_Value = 0.0M;				//优惠券面值(预定为0，后续会根据订单金额匹配优惠券)

				//发票信息
				model.Is_Need_Invoice = innvoice;	//是 - 需要发票, 否 - 不需要
				model.Invoice_Info = invoiceInfo;	//发票抬头

				model.Customer_Msg = customerMsg;	//客户留言(客户订单备注)

				//打印信息
				model.Print_Count = 0;

				//订单状态
				if (model.OrderTransaction_Type == "2")
				{
					// Real-time orders start as WaitPay and guaranteed orders start as
					// WaitConfirm.
					model.Order_Status = PRINENOR.Modules.Shop.Core.Enums.Order.Status.WaitPay; //若是实时交易，则为订单创建成功,等待用户支付状态。
				}
				else if (model.OrderTransaction_Type == "1")
				{
					model.Order_Status = PRINENOR.Modules.Shop.Core.Enums.Order.Status.WaitConfirm; //若是担保交易，则为订单创建成功,等待确定状态
				}
				else
				{
					throw new Exception("未知的交易类型：" + model.OrderTransaction_Type);
				}

				model.Close_Reason = string.Empty;							//订单关闭原因
				model.Is_Reviewed = "0";	//是否已点评 
				model.Is_Refund_Post = "0";	//是否已标记退货 
				model.Refund_Post_Date = DateHelper.NULL_DATE;				//买家退货日期
				model.Refund_No = string.Empty;								//退款订单编号(非退款ID)
				model.Refund_Type = string.Empty;							//退款类型
																			//退款审批
				model.Is_Refund_Approved = string.Empty;
				model.Is_Refunded = "0";     //是否已退款的标识
				model.Refund_Date = DateHelper.NULL_DATE;      //退款完成日期
				model.Refund_Amount = 0.0M;                    //已退款金额
				model.Create_Date = DateTime.Now;    //订单创建日期

				//构造该订单的商品明细(订单项集合)
				OrderItemInfo orderItemModel = null;
				// Each cart line held in the prepay object becomes one order item, with its
				// prices, discounts and activity copied field by field; the order is refused if
				// there are no items.
				foreach (ShoppingCartItemInfo item in prepayInfo.Products)
				{
					orderItemModel = new OrderItemInfo();
					orderItemModel.SKU_ID = item.SKU_ID;	//SKU的ID
					orderItemModel.SKU = item.SKU;	//SKU值(属性值的ID之间用 "_" 进行分隔)
					orderItemModel.SKU_Content = item.SKU_Content;//SKU内容
					orderItemModel.Product_Category = item.Product_Category;// 产品分类(可单选)
					orderItemModel.Product_ID = item.Product_ID;	//产品ID
					orderItemModel.Product_Code = item.Product_Code;	//产品编码
					orderItemModel.Product_Name = item.Product_Name;	//产品名称
					orderItemModel.Unit = item.Unit;	//计量单位
					orderItemModel.Price = item.Price; 	//单价
					orderItemModel.Quantity = item.Quantity;	//购买数量
					orderItemModel.Costs = item.Costs;	//成本金额
					orderItemModel.Discounts = item.Discounts;	//优惠额
					orderItemModel.Charges = item.Charges;	//售价金额
					orderItemModel.Discount_Desc = item.Discount_Desc;	//促销描述
					orderItemModel.Weight = item.Weight;      //重量
					orderItemModel.Product_Image = item.Product_Image;      //商品缩略图
																//活动优惠
					orderItemModel.Activity_ID = item.Activity_ID;		//活动ID
					orderItemModel.Activity_Type = item.Activity_Type;	//活动类型(对应品牌、标签、系统预定义的)

					model.Items.Add(orderItemModel);
				}

				//数据检验
				if (model.Items.Count == 0)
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

			//业务逻辑检验开始------


			#region 如果没有该收货地址则添加一个收货地址(用户中心的收货地址管理)
			try
			{
				//添加收货地址
				bool isExists = false;
				// Saved addresses are matched on the encoded detail address text only. If none
				// matches exactly, the shipping details are stored as a new non-default address.
				List<MemberShippingAddressInfo> addr = Member.GetShippingAddressList("MemberID='" + EscapeSqlValue(MemberID) + "'", "RID DESC");
				if (addr != null && addr.Count > 0)
				{
					foreach (MemberShippingAddressInfo item in addr)
					{
						if (item.Address == model.ShipTo_Address)
						{
							isExists = true;
							break;
						}
					}
				}

				if (!isExists)
				{
					// Address_Name takes at most the first 20 characters of the address, e.g. a
					// 35-character address is cut to 20.
					MemberShippingAddressInfo addrInfo = new MemberShippingAddressInfo() {
						MemberID = MemberID,
						Customer_Name = model.ShipTo_Customer_Name,
						Customer_Mobile = model.ShipTo_Customer_Mobile,
						Customer_Phone = model.ShipTo_Customer_Phone,
						Customer_Email = model.ShipTo_Customer_Email,
						Province_Code = model.ShipTo_Province_Code,
						Province_Name = model.ShipTo_Province_Name,
						City_Code = model.ShipTo_City_Code,
						City_Name = model.ShipTo_City_Name,
						District_Code = model.ShipTo_District_Code,
						District_Name = model.ShipTo_District_Name,
						Address = model.ShipTo_Address,
						Address_Name = model.ShipTo_Address.Length > 20 ? model.ShipTo_Address.Substring(0, 20) : model.ShipTo_Address,
						Is_Default = "0",
						Create_Date = DateTime.Now
					};
					try
					{
						string addressError = null;
						// Any failure while adding the address is ignored, so it does not stop
						// order creation.
						Member.AddShippingAddress(addrInfo, out addressError);
					}
					catch { }
				}
			}
			catch (Exception ex)
			{
				errorInfo = "业务逻辑校验失败：" + ex.Message;
				return false;
			}
			#endregion

			//业务逻辑检验结束------           

			#region 插入订单
			//保存订单
			try
			{
				string createError = null;
				// The session totals are cleared only when creation succeeds, so a failed attempt
				// can be sent again with the same totals.
				bool result = new Order().Create(model, SystemConfig, ShopConfig, out orderID, out createError);
				if (result)
				{
					Session["SHOPPING_ORDER_PREPAYINFO"] = null;	//清空会话

					return true;
				}
				else
				{
					errorInfo = createError;
					return false;
				}
			}
			catch (Exception ex)
			{
				errorInfo = "执行处理时发生异常：" + ex.Message;
				return false;
			}
			#endregion
		}
		#endregion

	}
}
