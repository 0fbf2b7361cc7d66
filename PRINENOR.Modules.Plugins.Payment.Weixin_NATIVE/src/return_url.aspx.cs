/*
 * Confirms a WeChat Native payment and records it locally. It queries WeChat with the
 * weixin_trade_no from the query string, requires trade state SUCCESS, and splits the attach
 * string into member and business fields. It then asks Payonline whether the local order is
 * already paid. If it is, the request moves to return_url_suc.aspx; if not, Payonline.OrderPay
 * records the payment and runs the follow-up business. The outcome is stored in the protected
 * fields for the page to render. All query results and the local outcome go into one log entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core.Enums;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary;

using Weixin.Pay.SDK;
using Weixin.Pay.SDK.Biz;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using System.Web.UI.HtmlControls;
using System.Globalization;
using PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary.SDK;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE
{
    using Payonline = PRINENOR.Modules.Payonline.Core.Business.Payonline;
    using Enums = PRINENOR.Modules.Payonline.Core.Enums;

    /// <summary>
    /// 功能概述：共网关支付完成后返回的结果页面，检查支付状态并否，根据业务进行相关的处理；
    /// </summary>
    public partial class return_url : MyCenter.WebBase.BasePage
    {
        //第三方支付平台的支付结果
        protected bool paymentplat_PayResult;
        protected string paymentplat_PayFailedReason = string.Empty;
        
        //本地业务处理结果
        protected bool localSystem_ProcessResult;
        /// <summary>
        /// Holds OrderPay's failure reason when local processing returns false.
        /// </summary>
        protected string localSystem_ProcessFailedReason = string.Empty;

        //订单处理过程中可能引发的异常情况
        protected string application_exceptionInfo = string.Empty;

        /// <summary>
        /// Set only when the confirmed order's business type is ProductOrder; it then holds that
        /// order's Biz_No.
        /// </summary>
        protected string shoppingOrderNo = string.Empty;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            //微信支付交易号，由支付页面查询订单成功后传入
            string weixin_trade_no = Request.QueryString["weixin_trade_no"];
            // A missing weixin_trade_no ends the page through ShowErrorInfo's Response.End.
            if (string.IsNullOrEmpty(weixin_trade_no))
            {
                ShowErrorInfo("参数[weixin_trade_no]的值无效！");
            }

            bool payResult = false;
            Config config = new Config();
            WxPayContext context = new WxPayContext(config.APPID, config.APPSECRET, config.MCHID, config.KEY);
            
            string out_trade_no = "";
            string weixin_status = null;
            string weixin_message = null, weixin_tradeNo = null, attach = null;
            string orderTradeState = null;
            string openID = null;
            string transaction_id = null;
            string bankType = null;
            string timeEnd = null;
            string totalFee = null;

            // weixin_trade_no is the lookup key, and the ref arguments are filled from WeChat's
            // reply. out_trade_no is passed by value, so it keeps "" and is only set later from
            // weixin_tradeNo.
            bool run = OrderQuery.Run(context, weixin_trade_no, out_trade_no, ref transaction_id, ref weixin_tradeNo, ref timeEnd, ref bankType, ref weixin_status, ref weixin_message, ref orderTradeState, ref openID, ref attach, ref totalFee);
            // The payment counts only when the query call succeeded and the trade state is exactly
            // "SUCCESS"; any other state ends the page below.
            if (run && orderTradeState == "SUCCESS")
            {
                payResult = true;
            }

            if (payResult == false)
            {
                this.paymentplat_PayResult = false; //标识“支付平台”是否处理成功，以便在页面呈现    
                ShowErrorInfo("未查询到有效的微信支付订单！");
            }
            // Reached only for a confirmed payment, because ShowErrorInfo above ends the response.
            this.paymentplat_PayResult = true; //标识“支付平台”是否处理成功，以便在页面呈现
            
            // attach holds '|'-separated fields in the order member ID, business type, business
            // number. For example, "M01|1|B9" gives M01, 1 and B9. The code needs at least three
            // parts.
            string[] output_extra_common = attach.Split('|');

            string out_common_member_id = output_extra_common[0];
            string out_common_biz_type = output_extra_common[1];
            string out_common_biz_no = output_extra_common[2];
            //商家系统订单号
            out_trade_no = weixin_tradeNo;
            
            //向统支付系统内添加一笔支付完成的订单数据，并进行支付完成后续业务处理
            string logModule = "PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE return_url.aspx Page_Load";
            
            // paymentplat_OrderNo is the WeChat transaction number from the query string.
            // paymentplat_BizOrderNo is the local order number.
            string paymentplat_OrderNo = weixin_trade_no;
            string paymentplat_BizOrderNo = out_trade_no;
            string payFailedReason;

            StringBuilder sb_logInfo = new StringBuilder();
            sb_logInfo.AppendLine("调用微信查询接口，返回的数据为:");
            sb_logInfo.AppendLine("==========================");
            sb_logInfo.AppendLine("weixin_trade_no:" + weixin_trade_no);
            sb_logInfo.AppendLine("orderTradeState:" + orderTradeState);
            sb_logInfo.AppendLine("out_trade_no:" + out_trade_no);
            sb_logInfo.AppendLine("openID:" + openID);
            // WeChat reports total_fee in fen, so dividing by 100 gives yuan with two decimals:
            // "1234" becomes 12.34.
            sb_logInfo.AppendLine("total_fee:" + (Convert.ToDecimal(totalFee) / 100).ToString("F2"));
            sb_logInfo.AppendLine("本地业务系统订单处理:");
            sb_logInfo.AppendLine("==========================");

            try
            {
                //检查平台订单是否已经支付完成，如果已经支付完成则不进行后续操作，直接跳转至页面return_url_suc
                bool is_payed = Payonline.CheckOrder_IsPayed(paymentplat_BizOrderNo);
                // An already-paid order is never processed twice, so a refresh or repeat visit
                // goes straight to the success page.
                if (is_payed == true)
                {
                    sb_logInfo.AppendLine(@"处理结果:该订单已经支付完成！");
                    LogHelper.Info(logModule, sb_logInfo.ToString());
                    // Server.Transfer with preserveForm true runs return_url_suc.aspx in this
                    // request and ends this page with ThreadAbortException. The empty handler
                    // below keeps that from being logged as a failure.
                    Server.Transfer("return_url_suc.aspx?orderNo=" + paymentplat_BizOrderNo, true);
                    Response.End();
                }
                else
                {
                    //第三方支付平台返回的买家账号
                    string paymentplat_BuyerID = openID;
                    // WeChat's openID is used as both the buyer ID and the buyer account number.
                    string paymentplat_BuyerNO = openID;
                    string buyerMobile = "";

                    //订单付款时间
                    string paymentplat_PayTime =DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

                    // The notify ID and notify type are left empty on this query-driven path.
                    string createOrderBuyer_NotifyID = "";

                    string apiNotifyType = "";

                    //订单金额
                    string paymentplat_OrderTotalMoney = (Convert.ToDecimal(totalFee) / 100).ToString("F2");

                    //订单支付渠道编号
                    string paymentplat_Channel = bankType;

                    // Extra buyer and notification values are passed to OrderPay alongside the
                    // fixed arguments.
                    Dictionary<string, object> extrasDic = new Dictionary<string, object>();
                    extrasDic.Add("Buyer_ID", paymentplat_BuyerID);
                    extrasDic.Add("Buyer_Account_No", paymentplat_BuyerNO);
                    extrasDic.Add("Notify_ID", createOrderBuyer_NotifyID);
                    extrasDic.Add("Notify_Time", paymentplat_PayTime);
                    extrasDic.Add("Notify_Type", apiNotifyType);

                    //调用统一的订单完成业务处理方法，并更新本地订单状态
                    if (Payonline.OrderPay(
                        paymentplat_BizOrderNo,
                        paymentplat_OrderNo,
                        "weixin_NATIVE",
                        PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Weixin_NATIVE.ToString("d"),
                        PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayTypeConverter.Convert_Value_ToText(PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Weixin_NATIVE.ToString("d")),
                        paymentplat_Channel,
                        paymentplat_OrderTotalMoney,
                        extrasDic,
                        this.SystemConfig, out payFailedReason))
                    {
                        // On success, the stored order is re-read by its order number. A non-null
                        // record with a non-zero RID and the ProductOrder type supplies its Biz_No
                        // as shoppingOrderNo.
                        localSystem_ProcessResult = true;
                        PayonlineSucOrderInfo orderTemp = Payonline.GetEntityByOrderNo(paymentplat_BizOrderNo);
                        if (orderTemp != null && orderTemp.RID != 0 && orderTemp.Biz_Type == Enums.Payonline.OrderBizType.ProductOrder.ToString("d"))
                        {
                            this.shoppingOrderNo = orderTemp.Biz_No;
                        }
                        sb_logInfo.AppendLine(@"处理结果:本地系统订单处理成功！");
                        LogHelper.Info(logModule, sb_logInfo.ToString());
                    }
                    else
                    {
                        // A false result is not an exception. The reason is kept for display, and
                        // the log entry is still written.
                        localSystem_ProcessResult = false;
                        localSystem_ProcessFailedReason = payFailedReason;
                        sb_logInfo.AppendLine(@"处理结果:本地系统订单处理失败，失败原因：" + payFailedReason);
                        LogHelper.Info(logModule, sb_logInfo.ToString());
                    }
                }
            }
            catch (System.Threading.ThreadAbortException) { }//忽略由response.end等抛出的"正在终止线程执行"异常
            catch (Exception ex)
            {
                // The exception message is kept for display and logged alone; the accumulated
                // sb_logInfo is not written on this path.
                this.application_exceptionInfo = ex.Message;
                LogHelper.Info(logModule, "处理本地系统业务数据时发生了异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Writes the message, a separator and a back link to /mycenter/, then ends the response.
        /// The ThreadAbortException from Response.End is what stops Page_Load.
        /// </summary>
        public void ShowErrorInfo(string errorInfo)
        {
            Response.Write(errorInfo);
            Response.Write("<hr />");
            Response.Write("<a href='/mycenter/'>返回</a>");
            Response.End();
        }
    }
}
