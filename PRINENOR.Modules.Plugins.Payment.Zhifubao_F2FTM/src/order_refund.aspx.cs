/*
 * Runs the refund page for a face-to-face Alipay payment. A plain request with chargeID and
 * biztype looks up the wallet-charge or product-charge record, follows its online order number to
 * the paid-order record, and fills in the refund amount and a hidden order number. Posting with
 * act=save makes Alipay_RSA_Submit call BuildPayContent, which reads those posted fields back,
 * then sends the refund through the F2F SDK client and saves a local refund record. The save
 * branch answers in plain text, either "ok|" plus the refund number or an error message, and ends
 * the response before any page rendering.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Plugins.Payment.Zhifubao_F2FTM.ClassLibrary;

namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_F2FTM
{
	public partial class order_refund : PRINENOR.Modules.Membershop.WebBase.BasePage
	{
		#region 变量
		/// <summary>
		/// Charge record id read from the query string on each plain request; the value -1 is
		/// treated as invalid.
		/// </summary>
		private int chargeID;
		/// <summary>
		/// Business type as the numeric string of an OrderBizType value, filtered before use; only
		/// WalletCharge and ProductOrder pass the check below.
		/// </summary>
		private string bizType;
		/// <summary>
		/// Prefix of the function name written into every log line of the refund call.
		/// </summary>
		private string logKeyPoint_PageName = "order_refund.aspx";
		#endregion 变量

		#region 页面初始化
		protected void Page_Load(object sender, EventArgs e)
		{
			// Any non-empty act means a scripted submit: the method answers with text and ends
			// here, so the checks and lookups below run only for plain page requests.
			string act = Request.QueryString["act"];
			if (!string.IsNullOrEmpty(act))
			{
				bool processResult = false;
				string localSystem_Payonline_OrderNo = null;
				string errorInfo = null;
				switch (act)
				{
					case "save":
						processResult = Alipay_RSA_Submit(out localSystem_Payonline_OrderNo, out errorInfo);
						break;
				}

				if (processResult)
				{
					// The caller gets "ok|" followed by the refund request number, which is the
					// GUID made in BuildPayContent.
					Response.Write("ok|" + localSystem_Payonline_OrderNo);
					Response.End();
					return;
				}
				else
				{
					// The switch only knows save, so a failed save keeps the message from
					// Alipay_RSA_Submit and any other act gets the unknown-value message.
					if (act != "save")
					{
						errorInfo = "未知的参数值：act=" + act;
					}
					Response.Write(errorInfo);
					Response.End();
					return;
				}
			}

			chargeID = context.GetIntFromQueryString("chargeID");
			bizType = Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["biztype"]);
			if (chargeID == -1)
			{
				Response.Write("参数[chargeID]的值无效！");
				Response.End();
				return;
			}
			// ToString("d") gives the enum's integer value as text, so biztype must be one of
			// those two numbers rather than the member name; an empty value fails too.
			if (string.IsNullOrEmpty(bizType) || bizType != Payonline.Core.Enums.Payonline.OrderBizType.WalletCharge.ToString("d") && bizType != Payonline.Core.Enums.Payonline.OrderBizType.ProductOrder.ToString("d"))
			{
				Response.Write("参数[biztype]的值无效！");
				Response.End();
				return;
			}
			// Lookups run only on first load; a postback keeps the hidden fields and amount
			// already on the page.
			if (!Page.IsPostBack)
			{
				#region 赋值
				hfChargeID.Value = chargeID.ToString();
				hfBizType.Value = bizType;

				string payonlineOrderNo = "";
				// Both record types carry the online order number that links the charge to the
				// stored payment result; a missing record or one with a zero key stops the page.
				if (bizType == Payonline.Core.Enums.Payonline.OrderBizType.WalletCharge.ToString("d"))
				{
					#region 充值
					Membershop.Core.Models.Charge.WalletChargeInfo tModel = new Membershop.Core.Business.Charge.WalletCharge().GetEntity(chargeID);
					if (tModel == null || tModel.RID == 0)
					{
						Response.Write("充值记录不存在或已删除！");
						Response.End();
						return;
					}
					payonlineOrderNo = tModel.Payonline_OrderNo;
					#endregion 充值
				}
				else if (bizType == Payonline.Core.Enums.Payonline.OrderBizType.ProductOrder.ToString("d"))
				{
					#region 收费
					Membershop.Core.Models.Consume.ChargeMasterInfo tModel = new Membershop.Core.Business.Consume.ChargeMaster().GetEntity(chargeID);
					if (tModel == null || tModel.Charge_ID == 0)
					{
						Response.Write("收费记录不存在或已删除！");
						Response.End();
						return;
					}
					payonlineOrderNo = tModel.Payonline_OrderNo;
					#endregion 收费
				}

				// The refund amount and the order number later sent to Alipay both come from this
				// paid-order record.
				Payonline.Core.Models.PayonlineSucOrderInfo tModelPayonlineSucOrder = Payonline.Core.Business.Payonline.GetEntityByOrderNo(payonlineOrderNo);
				if (tModelPayonlineSucOrder == null || tModelPayonlineSucOrder.RID == 0)
				{
					Response.Write("系统中不存在相关的订单支付记录！");
					Response.End();
					return;
				}
				// Is_Finished holds the YesNo value as its numeric string; Yes means the platform
				// refund period has passed, so no refund form is shown.
				if (tModelPayonlineSucOrder.Is_Finished == PRINENOR.BizComponents.CommonEntities.Enums.YesNo.Yes.ToString("d"))
				{
					Response.Write("该笔订单已过支付平台退款期效，不能通过支付平台进行退款！");
					Response.End();
					return;
				}
				// The full paid amount is the default, with two decimals, e.g. 25 becomes 25.00;
				// the user may lower it before submitting.
				this.WIDrefund_amount.Text = tModelPayonlineSucOrder.Payed_Amount.ToString("F2");
				// BuildPayContent reads this hidden field back from the posted form as the order
				// number to refund.
				hfPayonlineOrderNo.Value = tModelPayonlineSucOrder.Order_No;
				#endregion 赋值
			}
		}
		#endregion 页面初始化

		#region 按钮事件
		/// <summary>
		/// 提交支付宝退款并记录本地退款记录
		/// </summary>
		/// <param name="localSystem_Payonline_OrderNo"></param>
		/// <param name="errorInfo"></param>
		/// <returns></returns>
		private bool Alipay_RSA_Submit(out string localSystem_Payonline_OrderNo, out string errorInfo)
		{
			// Sends the refund, then records it locally; the out values carry the refund number on
			// success or the message to show on failure.
			localSystem_Payonline_OrderNo = string.Empty;
			errorInfo = string.Empty;


			string traceInfoMethodName = "Alipay_RSA_Submit";
			string logTraceFunctionName = logKeyPoint_PageName + " " + traceInfoMethodName;
			StringBuilder sb = null;

			LogHelper.Info(this.ShopCode, logTraceFunctionName, "退款开始……");
			bool localSystem_ProcessResult = false;
			string localSystem_ProcessFailedReason = "";
			bool zhiFuBaoSystem_ProcessResult = false;

			//定义参数变量
			//创建SDK实例
			ClassLibrary.SDK.Config config = new ClassLibrary.SDK.Config();
			// The client is built from the plugin's SDK config (gateway, app id, keys, signing
			// type and charset) and is used once, for tradeRefund.
			Alipay.F2FPay.IAlipayTradeService serviceClient = Alipay.F2FPay.F2FBiz.CreateClientInstance(config.serverUrl, config.appId, config.merchant_private_key, ClassLibrary.SDK.Config.version, ClassLibrary.SDK.Config.sign_type, config.alipay_public_key, config.input_charset);

			Alipay.F2FPay.Domain.AlipayTradeRefundContentBuilder builder = null;
			// Form validation errors come back in errorInfo and end the call before anything is
			// sent.
			if (!BuildPayContent(out builder, out errorInfo))
			{
				return false;
			}

			#region 相关对象的初始化
			// 根据订单号查庞大的支付信息聚合表
			PRINENOR.Modules.Payonline.Core.Models.PayonlineSucOrderInfo orderInfo = PRINENOR.Modules.Payonline.Core.Business.Payonline.GetEntityByOrderNo(builder.out_trade_no);
			// The posted amount is checked against what was actually paid: with 100.00 paid,
			// 100.01 is refused and 100.00 passes; decimal.Parse throws if the text is not a
			// number.
			if (decimal.Parse(builder.refund_amount) > orderInfo.Payed_Amount)
			{
				errorInfo = "退款金额不能大于支付金额（" + orderInfo.Payed_Amount.ToString("F2") + "）！";
				return false;
			}

			// A second guard on the lower bound; BuildPayContent already rejects amounts of zero
			// or less.
			if (decimal.Parse(builder.refund_amount) <= 0)
			{
				errorInfo = "退款金额不能小于0！";
				return false;
			}
			#endregion 相关对象的初始化

			#region 记录请求日志
			sb = new StringBuilder();
			sb.AppendLine("请求参数（AlipayTradeRefundContentBuilder）:");
			sb.AppendLine("==========================");
			sb.AppendLine("商户系统被退订单号(out_trade_no):" + builder.out_trade_no);
			sb.AppendLine("商户系统退款单号(out_request_no):" + builder.out_request_no);
			sb.AppendLine("退款金额(refund_amount):" + builder.refund_amount);
			sb.AppendLine("退款原因(refund_reason):" + builder.refund_reason);
			LogHelper.Info(this.ShopCode, logTraceFunctionName, sb.ToString());
			#endregion 记录请求日志

			// The GUID refund number is kept aside; it becomes the local Refund_Trade_No and the
			// number returned to the page.
			string out_request_no_refund_trade_no = builder.out_request_no;
			string plantPlat_tradeNo = "";
			Alipay.F2FPay.Business.AlipayF2FRefundResult result = null;
			try
			{
				// Exceptions from the SDK call, such as network failures, become the error text,
				// and nothing is stored locally.
				result = serviceClient.tradeRefund(builder);
			}
			catch (Exception ex)
			{
				zhiFuBaoSystem_ProcessResult = false;
				errorInfo = ex.Message;
				return false;
			}

			#region 记录请求日志
			sb = new StringBuilder();
			sb.AppendLine("支付宝返回:");
			sb.AppendLine("==========================");
			sb.AppendLine(result.response == null ? string.Empty : result.response.Body);
			LogHelper.Info(this.ShopCode, logTraceFunctionName, sb.ToString());
			#endregion 记录请求日志

			// Only SUCCESS goes on to the local record; FAILED returns the gateway body as the
			// message, and UNKNOWN tells a missing response (configuration or network) apart from
			// an answer that needs manual refund handling.
			switch (result.Status)
			{
				case Alipay.F2FPay.Model.ResultEnum.SUCCESS:
					zhiFuBaoSystem_ProcessResult = true;
					plantPlat_tradeNo = result.response.TradeNo;
					localSystem_Payonline_OrderNo = out_request_no_refund_trade_no;
					break;
				case Alipay.F2FPay.Model.ResultEnum.FAILED:
					errorInfo = result.response.Body;
					zhiFuBaoSystem_ProcessResult = false;
					return false;
				case Alipay.F2FPay.Model.ResultEnum.UNKNOWN:
					{
						if (result.response == null)
							errorInfo = "配置或网络异常，请检查";
						else
							errorInfo = "系统异常，请走人工退款流程";
						zhiFuBaoSystem_ProcessResult = false;
						return false;
					}
			}

			// Everything after this point runs after Alipay has refunded, so failures here are
			// caught and logged and do not change the returned result.
			try
			{
				#region 构造本地系统支付记录实体
				PRINENOR.Modules.Payonline.Core.Models.PayonlineRefundInfo tModel = new PRINENOR.Modules.Payonline.Core.Models.PayonlineRefundInfo();
				// The interface id selects the payment interface row, whose Factory_Code then
				// selects the factory name.
				tModel.Payment_Interface_ID = "zhifubao_F2FTM";
				Payonline.Core.Models.PaymentInterfaceInfo tModelPayment_Interface = new Payonline.Core.Business.PaymentInterface().GetEntity(tModel.Payment_Interface_ID);
				string factoryCode = tModelPayment_Interface.Factory_Code;
				string factoryName = new Payonline.Core.Business.PaymentFactory().GetEntity(factoryCode).Factory_Name;

				tModel.Refund_Trade_No = out_request_no_refund_trade_no;
				tModel.Order_No = builder.out_trade_no;
				tModel.Factory_Code = factoryCode;
				tModel.Factory_Name = factoryName;
				tModel.Payment_Interface_Name = tModelPayment_Interface.Interface_Name;
				tModel.Seller_ID = config.seller_id;
				tModel.Seller_Account_No = config.seller_account_no;
				tModel.PaymentPlat_Trade_No = plantPlat_tradeNo;
				// Member, buyer, bank and product fields are copied from the paid-order record so
				// the refund row stands on its own.
				tModel.Biz_Type = orderInfo.Biz_Type;
				tModel.Biz_No = orderInfo.Biz_No;
				tModel.CardNo = orderInfo.CardNo;
				tModel.MemberID = orderInfo.MemberID;
				tModel.Member_Name = orderInfo.Member_Name;
				tModel.MobileNo = orderInfo.MobileNo;

				tModel.Buyer_ID = orderInfo.Buyer_ID;
				tModel.Buyer_Account_No = orderInfo.Buyer_Account_No;
				tModel.Buyer_Account_Name = orderInfo.Buyer_Account_Name;
				tModel.Certificate_Type = orderInfo.Certificate_Type;
				tModel.Certificate_No = orderInfo.Certificate_No;
				tModel.Bank_Code = orderInfo.Bank_Code;
				tModel.Bank_Name = orderInfo.Bank_Name;
				tModel.Bank_Card_Type = orderInfo.Bank_Card_Type;
				tModel.Pay_Type_Desc = orderInfo.Pay_Type_Desc;
				tModel.Product_Desc = orderInfo.Product_Desc;
				tModel.Request_Refund_Date = DateTime.Now;
				// The same text that was sent to Alipay, parsed again for the stored amount.
				tModel.Request_Refund_Amount = decimal.Parse(builder.refund_amount);
				tModel.Request_Refund_Reason = builder.refund_reason;
				tModel.Notify_ID = string.Empty;
				tModel.Notify_Time = string.Empty;
				tModel.Notify_Type = string.Empty;

				// The refund is stored as already completed and successful because this code is
				// only reached after a SUCCESS status.
				tModel.Refund_Status = PRINENOR.Modules.Payonline.Core.Enums.PayonlineRefund.RefundStatus.RefundComplete.ToString("d");
				tModel.Refund_Result = PRINENOR.Modules.Payonline.Core.Enums.PayonlineRefund.RefundResult.Success.ToString("d");
				tModel.Refund_Date = DateTime.Now;
				tModel.Biz_ProcessResult = PRINENOR.Modules.Payonline.Core.Enums.Payonline.BizProcessResult.SUCCESSFUL.ToString("d");
				tModel.BizTransaction_Type = PRINENOR.Modules.Payonline.Core.Enums.Payonline.BizTransactionType.Pay_F2F.ToString("d");
				tModel.Shop_Code = this.ShopCode;
				tModel.Shop_Name = this.ShopName;

				tModel.Operator_Code = this.EmployeeID;
				tModel.Operator_Name = this.EmployeeName;
				#endregion 构造本地系统支付记录实体

				// On failure Add fills errorInfo, which is kept for the log;
				// localSystem_Payonline_OrderNo still holds the refund number set in the SUCCESS
				// case.
				if (new PRINENOR.Modules.Payonline.Core.Business.PayonlineRefund().Add(tModel, out errorInfo))
				{
					localSystem_ProcessResult = true;
					localSystem_Payonline_OrderNo = tModel.Refund_Trade_No;
					LogHelper.Info(this.ShopCode, logTraceFunctionName, "本地系统业务数据处理成功！");
				}
				else
				{
					localSystem_ProcessResult = false;
					localSystem_ProcessFailedReason = errorInfo;
					LogHelper.Info(this.ShopCode, logTraceFunctionName, "本地系统业务数据处理失败：" + errorInfo);
				}

				#region 记录请求日志
				// The whole stored row is logged together with the local outcome.
				sb = new StringBuilder();
				sb.AppendLine("本地退款记录:");
				sb.AppendLine("==========================");
				sb.AppendLine("Refund_Trade_No:" + tModel.Refund_Trade_No);
				sb.AppendLine("Order_No:" + tModel.Order_No);
				sb.AppendLine("Factory_Code:" + tModel.Factory_Code);
				sb.AppendLine("Factory_Name:" + tModel.Factory_Name);
				sb.AppendLine("Payment_Interface_Name:" + tModel.Payment_Interface_Name);
				sb.AppendLine("Seller_ID:" + tModel.Seller_ID);
				sb.AppendLine("Seller_Account_No:" + tModel.Seller_Account_No);
				sb.AppendLine("PaymentPlat_Trade_No:" + tModel.PaymentPlat_Trade_No);

				sb.AppendLine("Biz_Type:" + tModel.Biz_Type);
				sb.AppendLine("Biz_No:" + tModel.Biz_No);
				sb.AppendLine("CardNo:" + tModel.CardNo);
				sb.AppendLine("MemberID:" + tModel.MemberID);
				sb.AppendLine("Member_Name:" + tModel.Member_Name);
				sb.AppendLine("MobileNo:" + tModel.MobileNo);
				sb.AppendLine("Buyer_ID:" + tModel.Buyer_ID);
				sb.AppendLine("Buyer_Account_No:" + tModel.Buyer_Account_No);
				sb.AppendLine("Product_Desc:" + tModel.Product_Desc);
				sb.AppendLine("Request_Refund_Amount:" + tModel.Request_Refund_Amount);
				sb.AppendLine("Request_Refund_Date:" + tModel.Request_Refund_Date.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
				sb.AppendLine("Request_Refund_Reason:" + tModel.Request_Refund_Reason);

				sb.AppendLine("Refund_Status:" + tModel.Refund_Status);
				sb.AppendLine("Refund_Result:" + tModel.Refund_Result);
				sb.AppendLine("Refund_Date:" + tModel.Refund_Date.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
				sb.AppendLine("Biz_ProcessResult:" + tModel.Biz_ProcessResult);
				sb.AppendLine("BizTransaction_Type:" + tModel.BizTransaction_Type);
				sb.AppendLine("Shop_Code:" + tModel.Shop_Code);
				sb.AppendLine("Shop_Name:" + tModel.Shop_Name);
				sb.AppendLine("Operator_Code:" + tModel.Operator_Code);
				sb.AppendLine("Operator_Name:" + tModel.Operator_Name);

				sb.AppendLine("==========================");
				sb.AppendLine("localSystem_ProcessResult:" + localSystem_ProcessResult.ToString());
				sb.AppendLine("localSystem_ProcessFailedReason:" + localSystem_ProcessFailedReason);
				LogHelper.Info(this.ShopCode, logTraceFunctionName, sb.ToString());
				#endregion 记录请求日志
			}
			catch (Exception ex)
			{
				localSystem_ProcessResult = false;
				localSystem_ProcessFailedReason = ex.Message;
				// The log line names the platform trade number and refund number, since the money
				// has already been returned at this point.
				LogHelper.Info(this.ShopCode, logTraceFunctionName, "本地系统业务数据处理失败（支付平台已退款，交易号：" + plantPlat_tradeNo + "，退款单号：" + out_request_no_refund_trade_no + "）：" + ex.ToString());
			}

			LogHelper.Info(this.ShopCode, logTraceFunctionName, "退款结束。");

			// True whenever Alipay reported SUCCESS, whatever happened to the local record.
			return zhiFuBaoSystem_ProcessResult;
		}

		private bool BuildPayContent(out Alipay.F2FPay.Domain.AlipayTradeRefundContentBuilder builder, out string errorInfo)
		{
			// Reads the refund amount and order number from the posted form and fills a new refund
			// request; the amount must parse as a decimal above zero, otherwise errorInfo gets the
			// "01|" message and false is returned, e.g. "abc", "0" and "-5" all fail.
			builder = new Alipay.F2FPay.Domain.AlipayTradeRefundContentBuilder();
			errorInfo = "";

			//创建SDK实例
			ClassLibrary.SDK.Config config = new ClassLibrary.SDK.Config();
			string str_refund_amount = "";
			string hfPayonlineOrderNo = "";

			try
			{
				str_refund_amount = Request.Form["WIDrefund_amount"];
				hfPayonlineOrderNo = Request.Form["hfPayonlineOrderNo"];
				//退款金额效验
				try
				{
					decimal refund_amount = decimal.Parse(str_refund_amount);
					if (refund_amount <= 0)
					{
						// Thrown only to reach the catch below, so a non-positive amount gets the
						// same message as unparseable text.
						throw new Exception("无效的退款金额！");
					}
				}
				catch
				{
					errorInfo = "01|退款金额无效!";
					return false;
				}
			}
			catch (Exception ex)
			{
				errorInfo = "数据赋值及校验失败：" + ex.Message;
				return false;
			}

			// The order number comes from the hidden field filled on first load.
			builder.out_trade_no = hfPayonlineOrderNo;
			// A new GUID per submission, so each save is sent as a separate refund request number.
			builder.out_request_no = System.Guid.NewGuid().ToString();
			// The amount sent is the trimmed text box value, the same field checked above.
			builder.refund_amount = WIDrefund_amount.Text.Trim();
			builder.refund_reason = "交易撤销";

			return true;
		}
		#endregion 按钮事件
	}
}
