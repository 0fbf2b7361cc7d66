/*
 * Handles the buyer's browser returning from the gateway with the result in the query string.
 * Page_Load verifies the query fields with Notify. On TRADE_FINISHED or TRADE_SUCCESS it records
 * the payment through Payonline, unless the order is already paid, in which case it transfers to
 * return_url_suc.aspx. Results are left in protected fields rather than written out; only
 * verification failures write output, through ShowErrorInfo. notify_url.aspx runs the same
 * Payonline calls, and CheckOrder_IsPayed decides which page records the payment first.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.Security;
using PRINENOR.Modules.MyCenterMobile.WebBase;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment;
using PRINENOR.Modules.Payonline.Core.Models;
using static PRINENOR.Modules.Payonline.Core.Enums.Payonline;
using System.Text;
using PRINENOR.Modules.Plugins.Payment.Zhifubao_WAP.ClassLibrary.SDK;
using PRINENOR.Modules.Plugins.Payment.Zhifubao_WAP.ClassLibrary;

namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_WAP
{
    using Payonline = global::PRINENOR.Modules.Payonline.Core.Business.Payonline;

    public class return_url : BasePage_Admin
    {
        /// <summary>
        /// Page_Load sets this result state, and nothing in this class reads it back. The
        /// paymentplat_ fields describe the gateway result, the localSystem_ fields describe local
        /// order processing, and shoppingOrderNo holds the product order behind a paid purchase.
        /// </summary>
        protected bool paymentplat_PayResult;
        protected string paymentplat_PayFailedReason = string.Empty;
        protected bool localSystem_ProcessResult;
        protected string localSystem_ProcessFailedReason = string.Empty;
        protected string application_exceptionInfo = string.Empty;
        protected string shoppingOrderNo = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            
            string logDebugTitle = "PRINENOR.Modules.Plugins.Payment.Zhifubao_WAP return_url.aspx Page_Load";
            Notify notify = new Notify();

            // Every query key goes into the signed set, so any extra parameter on this page's URL
            // takes part in the signature check.
            SortedDictionary<string, string> sArray = GetRequestGet();
            if (null != sArray && sArray.Count > 0)
            {
                // Same check as the server notice: the query fields are signed with the configured
                // key, then the gateway confirms notify_id. A gateway error surfaces from Verify
                // as an exception, outside the try below.
                bool verifyResult = notify.Verify(sArray, Request.QueryString["notify_id"], Request.QueryString["sign"]);
               
                if (verifyResult)
                {
                    
                    LogHelper.Debug(logDebugTitle, "参数验证成功！");

                    //订单ID
                    string out_trade_no = Request.QueryString["out_trade_no"];
                    //支付宝的交易号
                    string trade_no = Request.QueryString["trade_no"];
                    //交易状态
                    string trade_status = Request.QueryString["trade_status"];
                    string seller_id = Request.QueryString["seller_id"];
                    // total_fee and seller_id are passed to OrderPay as received; the signature
                    // check above covers them.
                    string total_fee = Request.QueryString["total_fee"];

                    // Both statuses are handled alike here. Unlike notify_url.aspx, TRADE_FINISHED
                    // does not mark the order finished.
                    if (Request.QueryString["trade_status"] == "TRADE_FINISHED" || Request.QueryString["trade_status"] == "TRADE_SUCCESS")
                    {
                        //判断支付平台的支付是否接口响应成功
                        paymentplat_PayResult = true;

                        //进行订单处理
                        string tradeNo = out_trade_no;
                        string tradeNo_payplat = trade_no;
                        string olROrderProcessFailedReason = null;

                        StringBuilder logContentBuilder = new StringBuilder();
                        logContentBuilder.AppendLine("返回参数:");
                        logContentBuilder.AppendLine("==========================");
                        logContentBuilder.AppendLine("out_trade_no:" + out_trade_no);
                        logContentBuilder.AppendLine("trade_no:" + trade_no);
                        logContentBuilder.AppendLine("trade_status:" + trade_status);
                        logContentBuilder.AppendLine("seller_id:" + seller_id);
                        logContentBuilder.AppendLine("total_fee:" + total_fee);
                        logContentBuilder.AppendLine("订单处理:");
                        logContentBuilder.AppendLine("==========================");

                        try
                        {
                            //验证该订单是否支付过
                            if (Payonline.CheckOrder_IsPayed(tradeNo))
                            {
                                logContentBuilder.AppendLine("处理结果:该订单已经支付完成！");

                                LogHelper.Info(logDebugTitle, logContentBuilder.ToString());

                                // With preserveForm true, Server.Transfer keeps the query and form
                                // collections. It ends this request with a ThreadAbortException,
                                // as Response.End does, and the first catch below absorbs it.
                                Server.Transfer("return_url_suc.aspx?orderNo=" + tradeNo, true);

                                Response.End();
                            }
                            else
                            {
                                string buyerId = Request.QueryString["buyer_id"];
                                string buyerAccountNo = Request.QueryString["buyer_email"];
                                string Notify_ID = Request.QueryString["notify_id"];
                                string Notify_Time = Request.QueryString["notify_time"];
                                string Notify_Type = Request.QueryString["notify_type"];
                                // The buyer and notify fields go into OrderPay's context under the
                                // same names that notify_url.aspx uses.
                                Dictionary<string, object> context = new Dictionary<string, object>();
                                context.Add("Buyer_ID", buyerId);
                                context.Add("Buyer_Account_No", buyerAccountNo);

                                context.Add("Notify_ID", Notify_ID);
                                context.Add("Notify_Time", Notify_Time);
                                context.Add("Notify_Type", Notify_Type);

                                //进行订单处理
                                if (Payonline.OrderPay(
                                    tradeNo,
                                    tradeNo_payplat,
                                    "zhifubao_WAP",
                                    PayType.Zhifubao_Online_WAP.ToString("d"),
                                    PayTypeConverter.Convert_Value_ToText(PayType.Zhifubao_Online_WAP.ToString("d")),
                                    seller_id,
                                    total_fee,
                                    context,
                                    SystemConfig,
                                    out olROrderProcessFailedReason))
                                {
                                    localSystem_ProcessResult = true;

                                    #region 获取订单关联信息
                                    // After a successful payment, the success record is read to
                                    // find the product order. Only a record with a non-zero RID
                                    // and the product-order biz type supplies Biz_No, which is the
                                    // bizno that order_pay.aspx stored.
                                    PayonlineSucOrderInfo _multi_payOrderInfo = Payonline.GetEntityByOrderNo(tradeNo);
                                    if (null != _multi_payOrderInfo)
                                    {
                                        //取得购物单编号
                                        if (_multi_payOrderInfo.RID != 0 && _multi_payOrderInfo.Biz_Type == OrderBizType.ProductOrder.ToString("d"))
                                        {
                                            shoppingOrderNo = _multi_payOrderInfo.Biz_No;
                                        }
                                    }
                                    #endregion

                                    logContentBuilder.AppendLine("处理结果:本地系统订单处理成功！");

                                    LogHelper.Info(logDebugTitle, logContentBuilder.ToString());
                                }
                                else
                                {
                                    // On failure, the reason from OrderPay is kept in the field
                                    // and logged.
                                    localSystem_ProcessResult = false;
                                    localSystem_ProcessFailedReason = olROrderProcessFailedReason;

                                    logContentBuilder.AppendLine("处理结果:本地系统订单处理失败，失败原因：" +
                                        olROrderProcessFailedReason);

                                    LogHelper.Info(logDebugTitle, logContentBuilder.ToString());
                                }
                            }
                        }
                        catch (System.Threading.ThreadAbortException)
                        {
                            //此处异常为正常响应结束 不能当成异常处理
                        }
                        catch (Exception ex)
                        {
                            // Any other exception only sets application_exceptionInfo; the log
                            // text built above is not written on this path.
                            application_exceptionInfo = ex.Message;
                        }

                    }
                    else
                    {
                        //判断支付平台的支付是否接口响应成功
                        paymentplat_PayResult = true;
                        // paymentplat_PayResult is set true for these statuses too, and the status
                        // text becomes the reason, for example "trade_status=X".
                        paymentplat_PayFailedReason = "trade_status=" + Request.QueryString["trade_status"];

                        
                    }
                }
                else
                {
                    LogHelper.Debug(logDebugTitle, "参数验证失败！");

                    ShowErrorInfo("参数验证失败！");
                }
            }
            else
            {
                LogHelper.Debug(logDebugTitle, "参数验证失败！");

                // An empty query string gives the same message as a failed signature.
                ShowErrorInfo("参数验证失败！");
            }
        }

        #region 获取GET请求参数
        /// <summary>
        /// 获取GET请求参数
        /// </summary>
        /// <returns></returns>
        public SortedDictionary<string, string> GetRequestGet()
        {
            int i = 0;
            // Works like the POST reader in notify_url.aspx but over the query string. Every key
            // goes into a SortedDictionary, so signing follows key order, and all pairs are logged
            // as one k=v&k=v line with the leading '&' removed.
            SortedDictionary<string, string> sArray = new SortedDictionary<string, string>();
            NameValueCollection coll;
            coll = Request.QueryString;
            String[] requestItem = coll.AllKeys;

            //记录日志
            string logDebugTitle = "PRINENOR.Modules.Plugins.Payment.Zhifubao_WAP return_url.aspx GetRequestGet(...)参数:";
            StringBuilder paramsBuilder = new StringBuilder();

            for (i = 0; i < requestItem.Length; i++)
            {
                sArray.Add(requestItem[i], Request.QueryString[requestItem[i]]);

                paramsBuilder.Append("&");
                paramsBuilder.Append(requestItem[i] + "=" + Request.QueryString[requestItem[i]]);
            }

            string toDebug = paramsBuilder.ToString();
            if (toDebug.StartsWith("&"))
            {
                toDebug = toDebug.Remove(0, 1);
            }
            LogHelper.Debug(logDebugTitle, toDebug);

            return sArray;
        }
        #endregion

        #region 显示错误信息
        /// <summary>
        /// 显示错误信息
        /// </summary>
        /// <param name="errorInfo"></param>
        public void ShowErrorInfo(string errorInfo)
        {
            try
            {
                Response.Write("<div style='background-color:#f5f5f5;height:200px;line-height:200px;text-align:center;border:1px solid #dddddd;'>" + errorInfo + "</div>");
                Response.Write("<hr />");
                Response.Write("<a href='/mycenter/mobile/'>返回会员中心</a>");
                // Response.End throws ThreadAbortException, which is caught just below, so this
                // method returns to Page_Load; there, each call is the last step of its branch.
                Response.End();

            }
            catch (System.Threading.ThreadAbortException)
            {
                //此处异常为正常响应结束 不能当成异常处理
            }
            catch (Exception)
            {
                // Any other exception raised while writing is passed on unchanged.
                throw;
            }
        }
        #endregion
    }
}
