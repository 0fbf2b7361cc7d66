/*
 * Handles the payment gateway's server-to-server refund notification. Every POSTed form field is
 * copied into a sorted dictionary, which Notify.Verify checks together with the notify_id and sign
 * fields before anything is used. A verified notice is passed by batch number to PayonlineRefund,
 * which skips batches already finished and otherwise applies the refund details. Each outcome is
 * answered with one plain string ("success", "fail" or an error text) through OutputInfo, whose
 * Response.End stops the page. One StringBuilder collects log text across Page_Load and
 * RefundProcess and is written once the result is known.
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
using System.Collections.Generic;

namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_PC
{
    /// <summary>
    /// 退款通知
    /// </summary>
    public partial class order_refund_notify_url : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string logSource = "PRINENOR.Modules.Plugins.Payment.Zhifubao_PC order_refund_notify_url.aspx Page_Load";

            // Keys come back sorted by key name whatever the posting order; an empty form gives an
            // empty dictionary and the "no notify parameters" reply below.
            SortedDictionary<string, string> sArray = GetRequestPost();
            {
                if (sArray.Count > 0)//判断是否有带返回参数
                {
                    Notify aliNotify = new Notify();
                    // The whole field set, sign included, is handed to Verify; only a true result
                    // lets the batch be processed.
                    bool verifyResult = aliNotify.Verify(sArray, Request.Form["notify_id"], Request.Form["sign"]);

                    if (verifyResult)//验证成功
                    {
                        LogHelper.Debug(logSource, "参数验证成功！");

                        //退款批次号
                        string batch_no = Request.Form["batch_no"];

                        //退款成功总数
                        string success_num = Request.Form["success_num"];

                        //退款结果明细
                        string result_details = Request.Form["result_details"];


                        // This builder is not logged here; RefundProcess appends to it and writes
                        // it once it knows the result. success_num is only logged, never used for
                        // processing.
                        StringBuilder logContentBuilder = new StringBuilder();
                        logContentBuilder.AppendLine("返回参数:");
                        logContentBuilder.AppendLine("==========================");
                        logContentBuilder.AppendLine("batch_no:" + batch_no);
                        logContentBuilder.AppendLine("success_num:" + success_num);
                        logContentBuilder.AppendLine("result_details:" + result_details);
                        logContentBuilder.AppendLine("订单处理:");
                        logContentBuilder.AppendLine("==========================");


                        // OutputInfo ends the response by throwing ThreadAbortException; catching
                        // it separately keeps it out of the general handler, which would otherwise
                        // write the abort message as the reply.
                        try
                        {
                            RefundProcess(batch_no, result_details, logContentBuilder);
                        }
                        catch (System.Threading.ThreadAbortException)
                        {
                            //什么都不做，
                        }
                        catch (System.Exception ex)
                        {
                            LogHelper.Debug(logSource, "output:" + ex.Message);
                            OutputInfo(ex.Message);
                        }
                    }
                    else//验证失败
                    {
                        LogHelper.Debug(logSource, "参数验证失败！");
                        // A failed check answers "fail" without touching any refund data.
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
        /// Copies every form field into a key-sorted dictionary and logs them as one
        /// query-string-like line.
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

            string logSource = "order_refund_notify_url.aspx GetRequestGet(...)参数:";
            StringBuilder logContentBuilder = new StringBuilder();

            for (i = 0; i < requestItem.Length; i++)
            {
                // Add throws if the key is already present, so each key may appear only once in
                // AllKeys.
                sArray.Add(requestItem[i], Request.Form[requestItem[i]]);

                logContentBuilder.Append("&");
                logContentBuilder.Append(requestItem[i] + "=" + Request.Form[requestItem[i]]);
            }

            string logContent = logContentBuilder.ToString();

            // Each pair is prefixed with &, so two fields give "&a=1&b=2", trimmed here to
            // "a=1&b=2"; with no fields the string is empty and nothing is removed.
            if (logContent.StartsWith("&"))
            {
                logContent = logContent.Remove(0, 1);
            }

            LogHelper.Debug(logSource, logContent);

            return sArray;
        }

        /// <summary>
        /// Writes the text as the whole reply and ends the response; Response.End throws
        /// ThreadAbortException, so nothing after a call to this method runs.
        /// </summary>
        public void OutputInfo(string outputInfo)
        {
            string logSource = "PRINENOR.Modules.Plugins.Payment.Zhifubao_PC order_refund_notify_url.aspx OutputInfo(...)";
            LogHelper.Debug(logSource, "output:" + outputInfo);
            Response.Write(outputInfo);
            Response.End();
        }

        private void RefundProcess(string batch_no, string detail_data, StringBuilder logContentBuilder)
        {
            // The gateway's batch number is the key PayonlineRefund uses to find the refund
            // request.
            string refund_trade_no = batch_no;
            string logSource = "PRINENOR.Modules.Plugins.Payment.Zhifubao_PC order_refund_notify_url.aspx RefundProcess(...)";
            string Notify_ID = Request.Form["notify_id"];
            string Notify_Time = Request.Form["notify_time"];
            string Notify_Type = Request.Form["notify_type"];
            // The notification's id, time and type go to PayonlineRefund.RefundProcess alongside
            // the detail text.
            Dictionary<string, object> notify = new Dictionary<string, object>();
            notify.Add("Notify_ID", Notify_ID);
            notify.Add("Notify_Time", Notify_Time);
            notify.Add("Notify_Type", Notify_Type);
            logContentBuilder.AppendLine("Notify_ID:" + Notify_ID);
            logContentBuilder.AppendLine("Notify_Time:" + Notify_Time);
            logContentBuilder.AppendLine("Notify_Type:" + Notify_Type);

            #region
            try
            {
                PayonlineRefund payonlineRefund = new PayonlineRefund();
                // A batch already marked finished is answered "success" and never passed to
                // RefundProcess again, so a repeated notification for it is not applied twice.
                if (payonlineRefund.CheckRefundStatus_IsFinished(refund_trade_no))
                {
                    logContentBuilder.AppendLine("处理结果:检测到该退款申请已经处理过！");
                    LogHelper.Info(logSource, logContentBuilder.ToString());
                    OutputInfo("success");
                }
                else
                {
                    // Filled by RefundProcess through the out parameter and logged only when it
                    // returns false.
                    string failedReason = null;
                    //执行退款通知的相关业务逻辑
                    if (payonlineRefund.RefundProcess(refund_trade_no, detail_data, notify, out failedReason))
                    {
                        logContentBuilder.AppendLine("处理结果:退款申请处理成功！");
                        LogHelper.Info(logSource, logContentBuilder.ToString());
                        OutputInfo("success");
                    }
                    else
                    {
                        logContentBuilder.AppendLine("处理结果:退款申请处理失败，原因:" + failedReason);
                        LogHelper.Info(logSource, logContentBuilder.ToString());
                        OutputInfo("fail");
                    }
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                //什么都不做，
            }
            catch (System.Exception ex)
            {
                // The reply is the exception message and no log entry is written; the
                // ThreadAbortException that OutputInfo raises inside this catch escapes to the
                // handler in Page_Load.
                OutputInfo(ex.Message);
            }


            #endregion
        }
    }
}
