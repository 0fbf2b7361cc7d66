/*
 * Handles the browser's return after a JSAPI payment. It queries WeChat Pay for the order given in
 * out_trade_no, and only a SUCCESS trade state lets processing go on. An order already marked paid
 * is transferred to return_url_suc.aspx; otherwise Payonline.OrderPay records the payment. The
 * outcome goes to the log and to protected fields, including paymentplat_PayResult,
 * localSystem_ProcessResult, localSystem_ProcessFailedReason, application_exceptionInfo and
 * shoppingOrderNo. ShowErrorInfo ends the response, so code after a failed check does not run.
 */
using System;
using System.Globalization;
using System.Text;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core.Enums;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI.ClassLibrary;
using PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI.ClassLibrary.SDK;
using Weixin.Pay.SDK;
using Weixin.Pay.SDK.Biz;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment;
using System.Collections.Generic;


namespace PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI
{
    public class return_url : BasePage_Mobile
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            //在url中必须传递网站的订单编号
            string outTradeNo = Request.QueryString["out_trade_no"];
            // ShowErrorInfo ends the response, so an empty value never reaches the query.
            if (string.IsNullOrEmpty(outTradeNo))
            {
                ShowErrorInfo("参数[out_trade_no]的值无效！");
            }

            //用于标识订单状态
            bool isSuccessPurchased = false;

            //首先从配置文件里获取WeixinPay网站开发凭证信息（APID,key,MCHID等)
            Config config = new Config();
            WxPayContext context = new WxPayContext(config.APPID, config.APPSECRET, config.MCHID, config.KEY);
            
            #region [调用微信API查询支付订单！]
            /*调用微信查询接口*/
            string transactionId = ""; //微信订单号
            string attach = null;
            string feeType = null;
            string tradeStatus = null;
            string out_trade_no_v = null;
            string binding = null;
            string timeEnd = null;
            string openID = null;
            string subOpenId = null;
            string totalFee = null;
            // transactionId goes in empty, so the query runs by outTradeNo. The WeChat order
            // number, returned trade number, end time, open ID and amount come back through the
            // ref arguments.
            bool IsOrder = OrderQuery.Run(context, transactionId, outTradeNo, ref transactionId, ref out_trade_no_v, ref binding, ref timeEnd, ref attach, ref feeType, ref tradeStatus, ref openID, ref subOpenId, ref totalFee);
            // A query that returns true but with any trade state other than SUCCESS counts as
            // unpaid.
            if (IsOrder && tradeStatus == "SUCCESS")
            {
                isSuccessPurchased = true;   
            }
            
            #endregion
             
            if (!isSuccessPurchased)
            {
                // This branch ends in ShowErrorInfo, so the assignment of true below runs only
                // after a successful query.
                paymentplat_PayResult = false;
                ShowErrorInfo("未查询到有效的微信支付订单！");
            } 
            paymentplat_PayResult = true;

            // From here on, the order number returned by WeChat Pay replaces the query-string
            // value.
            outTradeNo = out_trade_no_v;
            
            #region [微信支付完成后，一定要通知本地业务系统进一步处理！]

            string funName = "PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI return_url.aspx Page_Load";
            string localOrderID_v = out_trade_no_v; //网站的订单编号
            string weixin_TransactionId = transactionId;
            string processFailedReason = null;

             
            #region [添加调试信息]

            StringBuilder debugInfoBuilder = new StringBuilder();
            debugInfoBuilder.AppendLine("调用微信查询接口，返回的数据为:");
            debugInfoBuilder.AppendLine("==========================");
            debugInfoBuilder.AppendLine("weixin_trade_no:" + transactionId);
            debugInfoBuilder.AppendLine("orderTradeState:" + tradeStatus);

            debugInfoBuilder.AppendLine("out_trade_no:" + outTradeNo);
            debugInfoBuilder.AppendLine("openID:" + openID);

            // The queried amount is divided by 100 and shown with two decimals; for example,
            // "1250" becomes "12.50".
            debugInfoBuilder.AppendLine("total_fee:" + ((Convert.ToDecimal(totalFee)) / 100).ToString("F2"));

            debugInfoBuilder.AppendLine("本地业务系统订单处理:");
            debugInfoBuilder.AppendLine("==========================");

            #endregion

            try
            {
                #region [锁定已经处理完成的订单！避免多次处理的情况]

                // An order already marked paid skips OrderPay, so a repeated return does not
                // process it twice.
                if (Payonline.Core.Business.Payonline.CheckOrder_IsPayed(localOrderID_v))
                {
                    debugInfoBuilder.AppendLine("处理结果:" + "该订单已经支付完成！");
                    LogHelper.Info(funName, debugInfoBuilder.ToString());

                    // Server.Transfer ends this request with a ThreadAbortException, which the
                    // empty catch below lets pass without logging it as a failure. Passing true
                    // keeps the query string and form.
                    Server.Transfer("return_url_suc.aspx?orderNo=" + localOrderID_v, true);
                    Response.End();
                }
                #endregion 


                #region [微信支付信息，获取付费账户信息等]

                // The payer's open ID fills both buyer fields, while the notify ID and notify type
                // stay empty.
                string buyer_ID = openID; string buyer_Account_No = openID; string notify_Id = "";
                // Invariant culture keeps the 24-hour yyyy-MM-dd HH:mm:ss form independent of the
                // server's culture settings.
                string notify_Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                string notify_type = ""; 
                string money = ((Convert.ToDecimal(totalFee)) / 100).ToString("F2"); 
                // The WeChat payment end time goes to OrderPay as its postscript argument.
                string postScript = timeEnd;
                Dictionary<string, object> p3_ExtendInfo = new Dictionary<string, object>();
                p3_ExtendInfo.Add("Buyer_ID", buyer_ID);
                p3_ExtendInfo.Add("Buyer_Account_No", buyer_Account_No);
                p3_ExtendInfo.Add("Notify_ID", notify_Id);
                p3_ExtendInfo.Add("Notify_Time", notify_Time); //String[14]         格式为：YYYY-MM-DD HH24:MI:SS ，HH24表示24小时制
                p3_ExtendInfo.Add("Notify_Type", notify_type); //微信支付的请这个属性为string.Empty
                #endregion 

                #region [更改本地订单状态，并扩展业务处理]

                //更改本地订单状态，并扩展业务处理！
                if (Payonline.Core.Business.Payonline.OrderPay(
                    localOrderID_v,  //网关处理的网站订单编号
                    weixin_TransactionId,   //网关处理的平台订单编号
                    "weixin_JSAPI",  //订单支付服务提供商
                    PayType.Weixin_H5.ToString("d"),
                    PayTypeConverter.Convert_Value_ToText(PayType.Weixin_H5.ToString("d")),
                    postScript,
                    money, //总费用
                    p3_ExtendInfo,//其他参数
                    SystemConfig, out processFailedReason
                    ))
                {
                    // OrderPay returned true for this order number, the WeChat transaction ID, the
                    // Weixin_H5 pay type and the amount in money.
                    localSystem_ProcessResult = true;

                    //如果是零售订单，则跳转到电子小票，如果是代购订单，则跳转到充值成功页面
                    PayonlineSucOrderInfo unifiedOrder = Payonline.Core.Business.Payonline.GetEntityByOrderNo(localOrderID_v);

                    // shoppingOrderNo is set only for a stored order (RID not 0) of the
                    // product-order type, so wallet top-ups leave it empty.
                    if (unifiedOrder != null && unifiedOrder.RID != 0 && unifiedOrder.Biz_Type == Payonline.Core.Enums.Payonline.OrderBizType.ProductOrder.ToString("d"))
                    {
                        shoppingOrderNo = unifiedOrder.Biz_No;
                    }
                    debugInfoBuilder.AppendLine("处理结果:" + "本地系统订单处理成功！");
                    LogHelper.Info(funName, debugInfoBuilder.ToString());
 
                }
                else
                {
                    // The reason from OrderPay is kept in a page field and logged with the query
                    // details.
                    localSystem_ProcessResult = false;
                    localSystem_ProcessFailedReason = processFailedReason;

                    debugInfoBuilder.AppendLine("处理结果:" + "本地系统订单处理失败，失败原因：" + processFailedReason);
                    LogHelper.Info(funName, debugInfoBuilder.ToString());
                }

                #endregion
            }
            catch (System.Threading.ThreadAbortException)
            {

            }
            catch (Exception ex)
            {
                // Only the message is kept. The exception is logged at Info level, like the other
                // outcomes.
                application_exceptionInfo = ex.Message;//记录到页面上，可选！
                LogHelper.Info(funName, "处理本地系统业务数据时发生了异常：" + ex.Message);
            }

            #endregion 
        }

        /// <summary>
        /// Writes the message and a link back to the mobile member center, then Response.End stops
        /// the page.
        /// </summary>
        public void ShowErrorInfo(string errorInfo)
        {
            Response.Write(errorInfo);
            Response.Write("<hr />");
            Response.Write("<a href='/mycenter/mobile/'>返回</a>");
            Response.End();
        }


        #region [与微网站服务器交互过程中，是否达到了预期的步骤]
        protected string paymentplat_PayFailedReason = string.Empty;

        /// <summary>
        /// Set to false just before ShowErrorInfo on a failed query, and to true after a successful
        /// one.
        /// </summary>
        protected bool paymentplat_PayResult = false;

        //本地业务系统处理结果
        //本地系统处理订单数据失败的原因
        protected string localSystem_ProcessFailedReason = string.Empty;

        /// <summary>
        /// True only when OrderPay succeeds. It stays false for an order already paid, which is
        /// transferred instead, and after an exception.
        /// </summary>
        protected bool localSystem_ProcessResult = false;
        #endregion

        #region [关键业务描述]
        /// <summary>
        /// 程序执行过程中出现的异常描述
        /// </summary>
        protected string application_exceptionInfo = string.Empty;

        #endregion
        /// <summary>
        /// 购物单
        /// </summary>
        protected string shoppingOrderNo = string.Empty;
    }
}
