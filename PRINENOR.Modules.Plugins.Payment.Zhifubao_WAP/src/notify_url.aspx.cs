/*
 * Handles the server-to-server payment notice that the gateway posts. Page_Load collects every
 * form field and verifies them with Notify. On TRADE_FINISHED or TRADE_SUCCESS it hands the order
 * to OrderProcess, which records the payment through Payonline and replies "success". Every reply
 * goes through OutputInfo, whose Response.End stops the request by throwing ThreadAbortException,
 * so the first reply written is the only one.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.Security;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment;
using System.Text;
using PRINENOR.Modules.Plugins.Payment.Zhifubao_WAP.ClassLibrary.SDK;
using PRINENOR.Modules.Plugins.Payment.Zhifubao_WAP.ClassLibrary;

namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_WAP
{
    using Payonline = global::PRINENOR.Modules.Payonline.Core.Business.Payonline;

    public class notify_url : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string logDebugTitle = "notify_url.aspx Page_Load";
            Notify notify = new Notify();

            SortedDictionary<string, string> sArray = GetRequestPost();
            // With an empty form there is nothing to verify, so the reply is a plain message
            // instead of "fail".
            if (null != sArray && sArray.Count > 0)
            {
                // The signature covers the full field set, including fields this page never reads.
                // notify_id and sign are passed separately, for the gateway query and for the
                // comparison.
                bool verifyResult = notify.Verify(sArray, Request.Form["notify_id"], Request.Form["sign"]);

                if (verifyResult)
                {
                    LogHelper.Debug(logDebugTitle, "参数验证成功！");

                    //订单ID
                    string out_trade_no = Request.Form["out_trade_no"];
                    //支付宝的交易号
                    string trade_no = Request.Form["trade_no"];
                    //交易状态
                    string trade_status = Request.Form["trade_status"];
                    string seller_id = Request.Form["seller_id"];

                    string total_fee = Request.Form["total_fee"];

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

                    // TRADE_FINISHED also marks the order finished through isFinished;
                    // TRADE_SUCCESS only records the payment. Any other status skips OrderProcess
                    // and falls through to "fail".
                    if (Request.Form["trade_status"] == "TRADE_FINISHED")
                    {
                        bool isFinished = true;
                        OrderProcess(out_trade_no, trade_no, seller_id, total_fee, isFinished, logContentBuilder);
                    }
                    else if (Request.Form["trade_status"] == "TRADE_SUCCESS")
                    {
                        bool isFinished = false;
                        OrderProcess(out_trade_no, trade_no, seller_id, total_fee, isFinished, logContentBuilder);
                    }
                    
                    // Reached only when OrderProcess returned without ending the response, which
                    // happens when OrderPay reported failure, or when the status was neither of
                    // the two above.
                    LogHelper.Debug(logDebugTitle, "output:fail");
                    OutputInfo("fail");
                }
                else
                {
                    LogHelper.Debug(logDebugTitle, "参数验证失败！");

                    OutputInfo("fail");
                }
            }
            else
            {
                LogHelper.Debug(logDebugTitle, "无通知参数！");

                OutputInfo("无通知参数");
            }
        }

        #region 获取POST请求参数
        /// <summary>
        /// 获取POST请求参数
        /// </summary>
        /// <returns></returns>
        public SortedDictionary<string, string> GetRequestPost()
        {
            int i = 0;
            // Copies every form field into a SortedDictionary, so the signature is computed over
            // keys in sorted order, and logs them all as one line. A name posted more than once
            // arrives as its values joined by commas, as NameValueCollection returns them.
            SortedDictionary<string, string> sArray = new SortedDictionary<string, string>();
            NameValueCollection coll;
            coll = Request.Form;
            String[] requestItem = coll.AllKeys;

            //记录日志
            string logDebugTitle = "notify_url.aspx GetRequestGet(...)参数:";
            StringBuilder paramsBuilder = new StringBuilder();

            for (i = 0; i < requestItem.Length; i++)
            {
                sArray.Add(requestItem[i], Request.Form[requestItem[i]]);

                paramsBuilder.Append("&");
                paramsBuilder.Append(requestItem[i] + "=" + Request.Form[requestItem[i]]);
            }

            string toDebug = paramsBuilder.ToString();
            // Each pair was prefixed with '&', so only the first one is removed: a=1 and b=2 are
            // logged as "a=1&b=2".
            if (toDebug.StartsWith("&"))
            {
                toDebug = toDebug.Remove(0, 1);
            }
            LogHelper.Debug(logDebugTitle, toDebug);

            return sArray;
        }
        #endregion

        #region 输出信息
        /// <summary>
        /// 输出信息
        /// </summary>
        /// <param name="outputInfo"></param>
        public void OutputInfo(string outputInfo)
        {
            string logDebugTitle = "notify_url.aspx OutputInfo(...)";

            LogHelper.Debug(logDebugTitle, "output:" + outputInfo);

            this.Response.Write(outputInfo);
            // Response.End raises ThreadAbortException to stop the request, so no code after an
            // OutputInfo call runs. The catch blocks in OrderProcess depend on this.
            this.Response.End();
        }
        #endregion

        #region 订单处理
        /// <summary>
        /// Applies a verified notice to the local order whose number is out_trade_no. An order that
        /// is already paid is not paid again: it only gets OrderFinish when isFinished is set, and
        /// then the reply is "success". Otherwise OrderPay records the payment, with the buyer and
        /// notify fields as context, and "success" is sent only if OrderPay returns true. On false
        /// the reason is logged and control returns to Page_Load.
        /// </summary>
        private void OrderProcess(string out_trade_no, string trade_no, string seller_id, string total_fee, bool isFinished, StringBuilder logContentBuilder)
        {
            string tradeNo = out_trade_no;
            string paymentplatTradeNo = trade_no;
            string olROrderProcessFailedReason = null;

            bool isExisted_UnifiedOrderByTradeNo = false;

            string logDebugTitle = "notify_url.aspx OrderProcess(...)";

            try
            {
                //验证该订单是否支付过
                isExisted_UnifiedOrderByTradeNo = Payonline.CheckOrder_IsPayed(tradeNo);

                if (isExisted_UnifiedOrderByTradeNo)
                {
                    logContentBuilder.AppendLine("处理结果:检测到该订单已经支付过！");
                    if (isFinished)
                    {
                        // In the already-paid branch a failed OrderFinish throws, so the reply
                        // becomes the exception message instead of "success".
                        if (!Payonline.OrderFinish(tradeNo))
                        {
                            throw new Exception("将订单标记为“已过退款期效”失败！");
                        }
                        logContentBuilder.AppendLine("将该订单标记为“已过退款期效”！");
                    }

                    LogHelper.Info(logDebugTitle, logContentBuilder.ToString());

                    OutputInfo("success");
                }
                else
                {
                    string buyerId = Request.Form["buyer_id"];
                    string buyerAccountNo = Request.Form["buyer_email"];
                    string Notify_ID = Request.Form["notify_id"];
                    string Notify_Time = Request.Form["notify_time"];
                    string Notify_Type = Request.Form["notify_type"];
                    // The buyer and notify fields reach OrderPay as a context map under fixed
                    // names.
                    Dictionary<string, object> context = new Dictionary<string, object>();
                    context.Add("Buyer_ID", buyerId);
                    context.Add("Buyer_Account_No", buyerAccountNo);

                    context.Add("Notify_ID", Notify_ID);
                    context.Add("Notify_Time", Notify_Time);
                    context.Add("Notify_Type", Notify_Type);

                    //进行订单处理
                    if (Payonline.OrderPay(
                        tradeNo,
                        paymentplatTradeNo,
                        "zhifubao_WAP",
                        PayType.Zhifubao_Online_WAP.ToString("d"),
                        PayTypeConverter.Convert_Value_ToText(PayType.Zhifubao_Online_WAP.ToString("d")),
                        seller_id,
                        total_fee,
                        context,
                        SystemConfig,
                        out olROrderProcessFailedReason))
                    {
                        // OrderPay must succeed before OrderFinish runs, so a TRADE_FINISHED
                        // notice for an unpaid order first records the payment and then marks it
                        // finished.
                        if (isFinished)
                        {
                            //将该订单标记为“已过退款期效”
                            Payonline.OrderFinish(tradeNo);
                        }

                        logContentBuilder.AppendLine("处理结果:本地系统订单处理成功！");

                        LogHelper.Info(logDebugTitle, logContentBuilder.ToString());

                        OutputInfo("success");
                    }
                    else
                    {
                        logContentBuilder.AppendLine("处理结果:本地系统订单处理失败！原因：" + olROrderProcessFailedReason);

                        LogHelper.Info(logDebugTitle, logContentBuilder.ToString());
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                //此处异常为正常响应结束 不能当成异常处理
                throw; // passed on: Mono does not re-raise it by itself
            }
            catch (Exception ex)
            {
                // Any other exception, including the one thrown for a failed OrderFinish, is
                // logged, and its message becomes the reply. The ThreadAbortException catch above
                // keeps the abort raised by OutputInfo("success") from reaching this block.
                logContentBuilder.AppendLine("处理结果:订单处理时发生异常：" + ex.Message);

                LogHelper.Info(logDebugTitle, logContentBuilder.ToString());

                OutputInfo(ex.Message);
            }
        }
        #endregion
    }
}
