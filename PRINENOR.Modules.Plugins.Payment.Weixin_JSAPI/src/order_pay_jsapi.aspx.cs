/*
 * Serves the mobile page that starts a WeChat JSAPI payment for a pending order. Page_Load reads
 * the order number and openid from the query string and loads the temporary order. It stops with
 * an error page if a parameter is missing or the order is absent or already paid, and otherwise
 * fills in the amount and hidden fields. It then builds the notify URL, places a unified order
 * through the Weixin.Pay.SDK with the account values from Config, and stores the resulting JS-API
 * parameters in the public wxJsApiParam field.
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
	using Weixin.Pay.SDK;
	using Weixin.Pay.SDK.Biz;
	using Weixin.Pay.SDK.APIs;

	using PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI.ClassLibrary.SDK;

	using PRINENOR.BizComponents.Member.API;
	using PRINENOR.BizComponents.Member.Entities.Models;
	using System.Threading;

	public partial class order_pay_jsapi : BasePage_Mobile
	{
		private string logKeyPoint_PageName = "PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI order_pay_jsapi.aspx";

		public string wxJsApiParam;

		protected Label lblTotalFee;
		protected HiddenField hfOrderType;
		protected HiddenField hfOutTradeNo;

		#region 事件处理

		protected void Page_Load(object sender, EventArgs e)
		{
			#region 获取参数

			string out_trade_no = Request.QueryString["out_trade_no"];
			string openID = Request.QueryString["openid"];

			#endregion

			#region 校验参数

			#region 订单编号

			if (string.IsNullOrEmpty(out_trade_no))
			{
				// ShowErrorInfo ends the response, which in ASP.NET raises ThreadAbortException.
				// As a result, each later check runs only when the earlier ones have passed.
				ShowErrorInfo("参数[out_trade_no]的值无效！");
			}

			#endregion

			#region openID

			if (string.IsNullOrEmpty(openID))
			{
				ShowErrorInfo("参数[openID]的值无效！");
			}

			#endregion

			#region 临时订单信息

			PayonlineTempOrderInfo tempOrder = null;
			try
			{
				tempOrder = PRINENOR.Modules.Payonline.Core.Business.Payonline.GetTempOrderEntity(out_trade_no);
			}
			catch (ThreadAbortException)
			{
			}
			catch (Exception ex)
			{
				ShowErrorInfo("读取临时支付订单信息时发生异常：" + ex.Message);
			}

			if (tempOrder == null || tempOrder.RID == 0)
			{
				ShowErrorInfo("临时支付订单不存在，请检查您是否修改了参数[out_trade_no]的值！");
			}

			// IsPayed is compared with the string "1", and any other value counts as unpaid.
			if (tempOrder.IsPayed == "1")
			{
				ShowErrorInfo("该订单已经支付过，请不要重复支付！");
			}

			#endregion 临时订单信息

			#endregion 校验参数

			#region 设置页面信息

			#region 获取输出页信息

			// The total is formatted to two decimal places, so 12.5 becomes "12.50". This text is
			// shown in lblTotalFee and parsed again below to get the fee in cents.
			string totalFee = tempOrder.Order_Charges.ToString("F2");
			string orderType = tempOrder.Biz_Type;
			string bizNo = tempOrder.Biz_No;
			string memberID = tempOrder.MemberID;
			string subject = tempOrder.Product_Desc;

			lblTotalFee.Text = totalFee;
			hfOrderType.Value = orderType;
			hfOutTradeNo.Value = out_trade_no;

			#endregion

			#region 获取支付成功通知地址

			string serverApp = Request.Url.ToString().Substring(0, Request.Url.ToString().IndexOf("?")).Replace(Request.RawUrl.Substring(0, Request.RawUrl.ToString().IndexOf("?")), "");

			#region notifyUrl

			string notifyUrl = "";
			notifyUrl = serverApp + "/plugins/payment/weixin/notify_url.aspx";

			#endregion

			#region merchantReturnUrl

			string merchant_return_url = "";

			// Biz_Type holds the enum's number as text, so each member is compared through its
			// decimal string. Any other order type leaves merchant_return_url empty.
			if (orderType == ((int)PRINENOR.Modules.Payonline.Core.Enums.Payonline.OrderBizType.WalletCharge).ToString("d"))
			{
				merchant_return_url = serverApp + "/plugins/payment/weixin/jsapi/return_url_charge.aspx";
			}
			else if (orderType == ((int)PRINENOR.Modules.Payonline.Core.Enums.Payonline.OrderBizType.ProductOrder).ToString("d"))
			{
				merchant_return_url = serverApp + "/plugins/payment/weixin/jsapi/return_url_shopping.aspx";
			}

			#endregion

			#endregion

			#endregion 设置页面信息

			#region 微信JS-SDK 支付

			Config config = new Config();

			//初始化WxPayConfig
			var wxPayContext = new Weixin.Pay.SDK.WxPayContext(config.APPID, config.APPSECRET, config.MCHID, config.KEY);

			JSAPIPay jsapiPay = new JSAPIPay(this);
			jsapiPay.openid = openID;
			jsapiPay.notify_url = notifyUrl;

			try
			{
				string body = subject;
				string attach = "";
				string goods_tag = "";
				// Converts the amount to cents, so "12.50" times 100 gives 1250.
				string total_fee = (Convert.ToInt32(decimal.Parse(totalFee) * 100)).ToString();

				// If either SDK call fails, the page ends with the message below, so wxJsApiParam
				// is set only when both calls succeed.
				jsapiPay.GetUnifiedOrderResult(wxPayContext, out_trade_no, total_fee, body, goods_tag, attach);

				//控制结果
				wxJsApiParam = jsapiPay.GetJsApiParameters(wxPayContext);
			}
			catch (Exception ex)
			{
				ShowErrorInfo("<span style='color:#FF0000;font-size:20px'>下单失败，请返回重试:" + ex.Message + "</span>");
			}

			#endregion
		}

		#endregion

		#region 输出错误信息

		/// <summary>
		/// Writes the message, a horizontal rule and a link back to the member center, then ends
		/// the response so that nothing after the call runs.
		/// </summary>
		public void ShowErrorInfo(string errorInfo)
		{
			Response.Write(errorInfo);
			Response.Write("<hr />");
			Response.Write("<a href='/mycenter/mobile/'>返回</a>");
			Response.End();
		}

		#endregion
	}
}
