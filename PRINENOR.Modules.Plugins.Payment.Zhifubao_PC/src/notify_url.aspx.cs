/*
 * Handles the gateway's asynchronous payment notification for the PC instant-payment interface.
 * All form fields are gathered into a sorted dictionary and checked by Notify.Verify, which tests
 * the signature and confirms the notify_id. For a TRADE_FINISHED or TRADE_SUCCESS status they go
 * on to OrderProcess, which marks the local order as paid and, when finished, as past its refund
 * period. Replies are written by OutputInfo, which ends the response, so the first reply written
 * is the only one: "success" after the order is handled, and "fail" or an error text in every
 * other case.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Collections.Specialized;
using System.Text;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Plugins.Payment.Zhifubao_PC.ClassLibrary.SDK;
using PRINENOR.Modules.Plugins.Payment.Zhifubao_PC.ClassLibrary;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment;
using System.Collections.Generic;

namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_PC
{
    public partial class notify_url : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string logSource = "PRINENOR.Modules.Plugins.Payment.Zhifubao_PC notify_url.aspx Page_Load";


            // An empty form means the page was opened without a notification, and that case gets a
            // message instead of a verification attempt.
            SortedDictionary<string, string> sArray = GetRequestPost();
            {
                if (sArray.Count > 0)//判断是否有带返回参数
                {
                    Notify aliNotify = new Notify();
                    // The sign and notify_id values come from the same form; Verify leaves sign
                    // and sign_type out of the recomputed signature.
                    bool verifyResult = aliNotify.Verify(sArray, Request.Form["notify_id"], Request.Form["sign"]);

                    if (verifyResult)//验证成功
                    {
                        LogHelper.Debug(logSource, "参数验证成功！");

                        //商户订单号
                        string out_trade_no = Request.Form["out_trade_no"];

                        //支付宝交易号
                        string trade_no = Request.Form["trade_no"];

                        //交易状态
                        string trade_status = Request.Form["trade_status"];

                        //卖家支付宝帐户
                        string seller_id = Request.Form["seller_id"];

                        //总金额
                        string total_fee = Request.Form["total_fee"];


                        // The log text collects the key fields here, and OrderProcess appends its
                        // outcome before writing it.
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

                        // Only these two statuses change the order; any other status falls through
                        // to the "fail" reply below.
                        if (Request.Form["trade_status"] == "TRADE_FINISHED")//交易状态为交易结束且不可退款时
                        {
                            #region
                            //该种交易状态只在两种情况下出现
                            //1、开通了普通即时到账，买家付款成功后。
                            //2、开通了高级即时到账，从该笔交易成功时间算起，过了签约时的可退款时限（如：三个月以内可退款、一年以内可退款等）后。

                            bool isFinished = true;//将订单状态标记为“退款期效已过”

                            // isFinished true also marks the order as past its refund period.
                            OrderProcess(out_trade_no, trade_no, seller_id, total_fee, isFinished, logContentBuilder);
                            #endregion
                        }
                        else if (Request.Form["trade_status"] == "TRADE_SUCCESS")//交易状态为支付成功（交易成功，可退款）时
                        {
                            #region
                            //该种交易状态只在一种情况下出现——开通了高级即时到账，买家付款成功后。

                            bool isFinished = false;//将订单状态标记为“退款期效未过”

                            OrderProcess(out_trade_no, trade_no, seller_id, total_fee, isFinished, logContentBuilder);
                            #endregion
                        }


                        // Reached only when OrderProcess wrote no reply, meaning local payment
                        // handling failed or the status was neither of the two above; every
                        // successful path has already ended the response with "success".
                        LogHelper.Debug(logSource, "output:fail");
                        OutputInfo("fail");
                    }
                    else//验证失败
                    {
                        LogHelper.Debug(logSource, "参数验证失败！");
                        OutputInfo("fail");
                    }
                }
                else
                {
                    LogHelper.Debug(logSource, "无通知参数！");
                    OutputInfo("无通知参数！");
                }
            }
        }

        /// <summary>
        /// Copies every posted form field into a sorted dictionary and logs them as one
        /// "k=v&amp;k=v" line; AllKeys has one entry per name, so Add does not meet a duplicate
        /// key, and query string values are not included.
        /// </summary>
        public SortedDictionary<string, string> GetRequestPost()
        {
            int i = 0;
            SortedDictionary<string, string> sArray = new SortedDictionary<string, string>();
            NameValueCollection coll;
            //Load Form variables into NameValueCollection variable.
            coll = Request.Form;

            // Get names of all forms into a string array.
            string[] requestItem = coll.AllKeys;

            string logSource = "notify_url.aspx GetRequestGet(...)参数:";
            StringBuilder logContentBuilder = new StringBuilder();

            for (i = 0; i < requestItem.Length; i++)
            {
                sArray.Add(requestItem[i], Request.Form[requestItem[i]]);

                logContentBuilder.Append("&");
                logContentBuilder.Append(requestItem[i] + "=" + Request.Form[requestItem[i]]);
            }

            string logContent = logContentBuilder.ToString();

            // Each pair was written with a leading "&", so the first one is removed, e.g.
            // "&a=1&b=2" becomes "a=1&b=2".
            if (logContent.StartsWith("&"))
            {
                logContent = logContent.Remove(0, 1);
            }

            LogHelper.Debug(logSource, logContent);

            return sArray;
        }

        /// <summary>
        /// Response.End stops the request by raising ThreadAbortException, so code after a call to
        /// this method does not run within the page lifecycle.
        /// </summary>
        public void OutputInfo(string outputInfo)
        {
            string logSource = "PRINENOR.Modules.Plugins.Payment.Zhifubao_PC notify_url.aspx OutputInfo(...)";
            LogHelper.Debug(logSource, "output:" + outputInfo);
            Response.Write(outputInfo);
            Response.End();
        }

        /// <summary>
        /// 订单处理（包括：已支付的支付宝订单处理；退款期效到时处理；退款期效未过时处理；）
        /// </summary>
        /// <param name="out_trade_no"></param>
        /// <param name="trade_no"></param>
        /// <param name="seller_id"></param>
        /// <param name="total_fee"></param>
        /// <param name="logContentBuilder"></param>
        private void OrderProcess(string out_trade_no, string trade_no, string seller_id, string total_fee, bool isFinished,
            StringBuilder logContentBuilder)
        {
            // Applies a verified notification to the local order. A repeat notification for an
            // order that is already paid is acknowledged without paying again; only the finished
            // mark may still be applied.
            string order_no = out_trade_no, outer_trx_no = trade_no, failedReason = null;
            bool orderIsPayed = false;
            string logSource = "PRINENOR.Modules.Plugins.Payment.Zhifubao_PC notify_url.aspx OrderProcess(...)";


            try
            {
                orderIsPayed = PRINENOR.Modules.Payonline.Core.Business.Payonline.CheckOrder_IsPayed(order_no);
                if (orderIsPayed)
                {
                    #region
                    logContentBuilder.AppendLine("处理结果:检测到该订单已经支付过！");



                    if (isFinished)
                    {
                        #region
                        // If marking fails, the exception makes the error text the reply instead
                        // of "success".
                        if (!PRINENOR.Modules.Payonline.Core.Business.Payonline.OrderFinish(order_no))
                        {
                            throw new Exception("将订单标记为“已过退款期效”失败！");
                        }
                        logContentBuilder.AppendLine("将该订单标记为“已过退款期效”！");
                        #endregion
                    }

                    LogHelper.Info(logSource, logContentBuilder.ToString());
                    OutputInfo("success");
                    #endregion
                }
                else
                {
                    #region
                    // These extra notification fields travel in a dictionary to OrderPay, together
                    // with the interface id and pay type.
                    string buyer_id = Request.Form["buyer_id"];
                    string buyer_account_no = Request.Form["buyer_email"];
                    string notify_id = Request.Form["notify_id"];
                    string notify_time = Request.Form["notify_time"];
                    string notify_type = Request.Form["notify_type"];


                    Dictionary<string, object> notify = new Dictionary<string, object>();
                    notify.Add("Buyer_ID", buyer_id);
                    notify.Add("Buyer_Account_No", buyer_account_no);
                    notify.Add("Notify_ID", notify_id);
                    notify.Add("Notify_Time", notify_time);
                    notify.Add("Notify_Type", notify_type);

                    // OrderPay records the payment and reports failures through failedReason; on
                    // failure nothing is written here, so Page_Load replies "fail".
                    if (PRINENOR.Modules.Payonline.Core.Business.Payonline.OrderPay(order_no, outer_trx_no, "zhifubao_PC", PayType.Zhifubao_Online.ToString("d"), PayTypeConverter.Convert_Value_ToText(PayType.Zhifubao_Online.ToString("d")),
                        seller_id, total_fee, notify, SystemConfig, out failedReason))
                    {
                        if (isFinished)
                        {
                            // The order is paid first and only then marked as past its refund
                            // period for a TRADE_FINISHED notification.
                            PRINENOR.Modules.Payonline.Core.Business.Payonline.OrderFinish(order_no);
                        }
                        logContentBuilder.AppendLine("处理结果:本地系统订单处理成功！");
                        LogHelper.Info(logSource, logContentBuilder.ToString());
                        OutputInfo("success");
                    }
                    else
                    {
                        logContentBuilder.AppendLine("处理结果:本地系统订单处理失败！原因：" + failedReason);
                        LogHelper.Info(logSource, logContentBuilder.ToString());
                    }
                    #endregion
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw; // Response.End's normal end, passed on (Mono does not re-raise it by itself)
            }
            catch (System.Exception ex)
            {
                // Any other error is logged, and its message is written as the reply, which is not
                // "success".
                logContentBuilder.AppendLine("处理结果:订单处理时发生异常：" + ex.Message);
                LogHelper.Info(logSource, logContentBuilder.ToString());
                OutputInfo(ex.Message);
            }
        }
    }
}
