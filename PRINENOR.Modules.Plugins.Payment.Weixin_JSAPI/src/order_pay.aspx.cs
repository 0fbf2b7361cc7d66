/*
 * Starts a JSAPI payment from the mobile member center. It checks that the weixin_JSAPI interface
 * is enabled and validates the member, order type and amount. It then records a temporary
 * online-payment order under a newly generated merchant order number, stores that number in
 * Session and redirects to order_pay_getOpenID.aspx. Every failure goes through ShowErrorInfo,
 * which ends the response, so later steps do not run after a failed check.
 */
using System;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core.Enums;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI
{
	using Weixin.Pay.SDK.APIs;
	using PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI.ClassLibrary.SDK;

	using PRINENOR.BizComponents.Member.API;
	using PRINENOR.BizComponents.Member.Entities.Models;
	using System.Threading;

	public partial class order_pay : BasePage_Mobile
	{
		private string logKeyPoint_PageName = "PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI order_pay.aspx";

		#region 事件处理

		protected void Page_Load(object sender, EventArgs e)
		{
			#region 获取支付接口信息

			PaymentInterface bllPaymentInterface = new PaymentInterface();
			PaymentInterfaceInfo entityInterface = bllPaymentInterface.GetEntity("weixin_JSAPI");

			// Any status other than "1" stops the page here.
			if (entityInterface.Interface_Status != "1")
			{
				ShowErrorInfo("该支付接口未启用！");
			}

			#endregion

			#region 获取参数

			string memberID = MemberID;
			string orderType = Request.QueryString["ordertype"];
			string bizNo = Request.QueryString["bizno"];
			string totalFee = Request.QueryString["total_fee"];

			#endregion

			#region 校验参数

			#region memberID

			if (string.IsNullOrEmpty(memberID))
			{
				ShowErrorInfo("参数[memberID]的值无效！");
			}

			#endregion

			#region orderType

			if (string.IsNullOrEmpty(orderType))
			{
				ShowErrorInfo("参数[ordertype]的值无效！");
			}

			#endregion

			#region totalFee

			if (string.IsNullOrEmpty(totalFee))
			{
				ShowErrorInfo("参数[totalFee]的值无效！");
			}

			// Only wallet top-ups and product orders are accepted. ToString("d") on the enum's int
			// gives its plain digits, and the query value must match them exactly.
			if(orderType != ((int)PRINENOR.Modules.Payonline.Core.Enums.Payonline.OrderBizType.WalletCharge).ToString("d")
				&& orderType != ((int)PRINENOR.Modules.Payonline.Core.Enums.Payonline.OrderBizType.ProductOrder).ToString("d"))
			{
				ShowErrorInfo("参数[ordertype]的值无效！");
			}

			//商品订单的金额取自商城订单本身，不取客户端传入的值
			if (orderType == ((int)PRINENOR.Modules.Payonline.Core.Enums.Payonline.OrderBizType.ProductOrder).ToString("d"))
			{
				// For a product order, the query total_fee is replaced by the shop order's charges
				// with two decimals; for example, 12.5 becomes "12.50".
				totalFee = new PRINENOR.Modules.Shop.Core.Business.Sale.Order().GetEntity(bizNo, false).Order_Charges.ToString("F2");
			}

			decimal totalPrice;

			try
			{
				// A non-number and a value of 0 or less both land in the catch and give the same
				// message. For example, "-1" parses, then the check throws.
				totalPrice = decimal.Parse(totalFee);

				if (totalPrice <= 0)
				{
					throw new Exception("totalFee的值不能为小于或等于0的数字！");
				}
			}
			catch
			{
				ShowErrorInfo("参数[totalFee]的值无效！");
			}

			#endregion

			#region 会员信息

			MemberBasicInfo memberInfo = null;

			try
			{
				memberInfo = Member.GetEntity(memberID);

				if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
				{
					// ShowErrorInfo ends the response with a ThreadAbortException, which is why
					// that type has its own catch apart from Exception.
					ShowErrorInfo("ID为 " + memberID + " 的会员不存在！");
				}
			}
			catch (ThreadAbortException)
			{
			}
			catch (Exception ex)
			{
				ShowErrorInfo("读取会员信息时发生异常：" + ex.Message);
			}

			#endregion 会员信息

			#endregion 校验参数
			
			#region 支付参数

			string out_trade_no = "";
			string subject = "";
			// Copied after the product-order override, so it holds the amount the temporary order
			// is created with.
			string bodyFee = totalFee;
			
			// Config supplies the app ID, secret, merchant number and key for the SDK context, and
			// the merchant number for the seller fields below.
			Config config = new Config();

			//初始化WxPayConfig
			var wxPayContext = new Weixin.Pay.SDK.WxPayContext(config.APPID, config.APPSECRET, config.MCHID, config.KEY);

			//生成商户订单号
			//需要顺利获取OutTradeNo,故进行特殊处理
			out_trade_no = WxPayAPI.GenerateOutTradeNo(wxPayContext);

			// subject would stay empty only for an orderType matching neither case, and the
			// earlier check already rejects such values.
			if (orderType == ((int)PRINENOR.Modules.Payonline.Core.Enums.Payonline.OrderBizType.WalletCharge).ToString("d"))
			{
				subject = "会员账户充值";
			}
			else if (orderType == ((int)PRINENOR.Modules.Payonline.Core.Enums.Payonline.OrderBizType.ProductOrder).ToString("d"))
			{
				subject = "商品订单";
			}

			#endregion

			#region 产生一条在线支付临时订单

			try
			{
				PayonlineTempOrderInfo tempOrder = new PayonlineTempOrderInfo();

				#region 赋值

				// The interface code is the only input; the factory code and names are looked up
				// from it below.
				tempOrder.Payment_Interface_ID = "weixin_JSAPI";

				#region 获取公共信息

				///
				/// 获取公共信息
				///
				/// 目的：
				///   为了只使用interfaceCode接收参数，只需要查询出其他的参数即可
				///

				PaymentInterfaceInfo paymentInterfaceInfo = new PaymentInterface().GetEntity(tempOrder.Payment_Interface_ID);

				string factoryCode = paymentInterfaceInfo.Factory_Code;
				string factoryName = new PaymentFactory().GetEntity(factoryCode).Factory_Name;

				#endregion

				// The generated out_trade_no becomes the local order number, the same number that
				// return_url.aspx later queries WeChat Pay with.
				tempOrder.Order_No = out_trade_no;
				tempOrder.Factory_Code = factoryCode;
				tempOrder.Factory_Name = factoryName;
				tempOrder.Payment_Interface_Name = paymentInterfaceInfo.Interface_Name;

				tempOrder.Seller_ID = config.MCHID;
				tempOrder.Seller_Account_No = config.MCHID;
				tempOrder.PaymentPlat_Trade_No = string.Empty;

				tempOrder.Biz_Type = orderType;
				tempOrder.Biz_No = bizNo;
				tempOrder.CardNo = memberInfo.CardNo;
				tempOrder.MemberID = memberInfo.MemberID;
				tempOrder.Member_Name = memberInfo.MemberName;
				tempOrder.MobileNo = memberInfo.MobileNo;

				// bodyFee equals totalFee, which already passed decimal.Parse above.
				tempOrder.Order_Charges = decimal.Parse(bodyFee);
				tempOrder.Product_Desc = subject;

				// The order starts unpaid, with the null date as last pay date and zero tries.
				tempOrder.IsPayed = ((int)PRINENOR.Modules.Payonline.Core.Enums.Payonline.OrderIsPayed.No).ToString("d");
				tempOrder.Last_Pay_Date = DateHelper.NULL_DATE;
				tempOrder.Order_Create_Date = DateTime.Now;
				tempOrder.Pay_Try_Times = 0;
				tempOrder.Failed_Reason = string.Empty;

				tempOrder.BizTransaction_Type = ((int)PRINENOR.Modules.Payonline.Core.Enums.Payonline.BizTransactionType.Pay_Online).ToString("d");
				tempOrder.Shop_Code = string.Empty;
				tempOrder.Shop_Name = string.Empty;
				tempOrder.Operator_Code = string.Empty;
				tempOrder.Operator_Name = string.Empty;

				#endregion

				#region 操作数据库

				string err = null;
				// A false result without an exception also stops the page, showing the error text
				// from CreateOrder.
				if (!PRINENOR.Modules.Payonline.Core.Business.Payonline.CreateOrder(tempOrder, out err))
				{
					ShowErrorInfo("创建在线支付订单失败：" + err);
				}

				#endregion
			}
			catch (ThreadAbortException)
			{
			}
			catch (Exception ex)
			{
				ShowErrorInfo("创建在线支付订单时发生异常：" + ex.Message);
			}

			#endregion

			#region 记录临时订单的订单编号，以便订单支付成功后的自动会员登陆（及微信端登录过程中所需的参数），获取用户openID

			// Stored under this Session key so the order number is still available after the
			// redirect.
			Session["WEIXIN_PAY_JSSDK_TEMPORDERINFO"] = out_trade_no;

			// Response.Redirect with one argument also ends the response here.
			Response.Redirect("order_pay_getOpenID.aspx");

			#endregion
		}

		#endregion

		#region 输出错误信息

		public void ShowErrorInfo(string errorInfo)
		{
			Response.Write(errorInfo);
			Response.Write("<hr />");
			Response.Write("<a href='/mycenter/mobile/'>返回</a>");
			// Response.End raises a ThreadAbortException, so nothing after a ShowErrorInfo call
			// runs.
			Response.End();
		}

		#endregion
	}
}
