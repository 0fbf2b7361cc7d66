/*
 * Handles the buyer's browser coming back from payment with the result in the query string.
 * Page_Load copies all query values through GetRequestGet and has Notify verify them with
 * notify_id and sign. For TRADE_FINISHED or TRADE_SUCCESS it either transfers to
 * return_url_suc.aspx when the order is already paid or settles it through Payonline.OrderPay. The
 * outcome is left in the protected fields: the platform status, the local settlement result and
 * its reason, any unexpected exception message, and the shopping order number for product orders.
 * A failed verification or an empty query string ends the page through ShowErrorInfo.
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
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Modules.Plugins.Payment.Zhifubao_PC.ClassLibrary.SDK;
using PRINENOR.Modules.Plugins.Payment.Zhifubao_PC.ClassLibrary;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment;
using PRINENOR.Modules.MyCenter.WebBase;

namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_PC
{
    public partial class return_url : MyCenter.WebBase.BasePage
    {
        /// <summary>
        /// Outcome of Page_Load; protected, so the page's derived markup class can read it. Each
        /// string stays empty unless its case occurs.
        /// </summary>
        protected string paymentplat_PayFailedReason = String.Empty;
        protected string localSystem_ProcessFailedReason = String.Empty;
        protected string application_exceptionInfo = String.Empty;
        protected string shoppingOrderNo = String.Empty;

        /// <summary>
        /// Both flags default to false, so a path that never sets them reads as failed.
        /// </summary>
        protected bool paymentplat_PayResult;//从支付平台支付的结果
        protected bool localSystem_ProcessResult;//本地系统处理的结果

        protected void Page_Load(object sender, EventArgs e)
        {
            string logSource = "PRINENOR.Modules.Plugins.Payment.Zhifubao_PC return_url.aspx Page_Load";


            // sArray holds every query value, sign and notify_id included; Verify also receives
            // those two separately.
            SortedDictionary<string, string> sArray = GetRequestGet();
            {
                // A query string with no values at all is treated like a failed verification.
                if (sArray.Count > 0)//判断是否有带返回参数
                {
                    Notify aliNotify = new Notify();
                    bool verifyResult = aliNotify.Verify(sArray, Request.QueryString["notify_id"], Request.QueryString["sign"]);

                    if (verifyResult)//验证成功
                    {
                        LogHelper.Debug(logSource, "参数验证成功！");

                        //商户订单号
                        string out_trade_no = Request.QueryString["out_trade_no"];

                        //支付宝交易号
                        string trade_no = Request.QueryString["trade_no"];

                        //交易状态
                        string trade_status = Request.QueryString["trade_status"];

                        //卖家支付宝帐户
                        string seller_id = Request.QueryString["seller_id"];

                        //总金额
                        string total_fee = Request.QueryString["total_fee"];






                        //同步不过退款期效时间
                        if (Request.QueryString["trade_status"] == "TRADE_FINISHED" || Request.QueryString["trade_status"] == "TRADE_SUCCESS")
                        {

                            // Only TRADE_FINISHED and TRADE_SUCCESS count as paid by the platform.
                            // Any other status, including a missing one, goes to the else branch.
                            paymentplat_PayResult = true;

                            #region
                            // out_trade_no is the GUID the payment page stored as the temporary
                            // order's Order_No; trade_no is the platform's own number.
                            string order_no = out_trade_no, outer_trx_no = trade_no, failedReason = null;


                            // Gathers the returned values and the processing outcome into one log
                            // entry, written once per branch.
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

                                // An order already paid, for instance on a reload of this page, is
                                // not settled again. Server.Transfer ends this page with
                                // ThreadAbortException, which the matching catch below lets pass
                                // silently.
                                if (PRINENOR.Modules.Payonline.Core.Business.Payonline.CheckOrder_IsPayed(order_no))
                                {
                                    logContentBuilder.AppendLine("处理结果:该订单已经支付完成！");
                                    LogHelper.Info(logSource, logContentBuilder.ToString());
                                    Server.Transfer("return_url_suc.aspx?orderNo=" + order_no, true);
                                    Response.End();
                                }
                                else
                                {
                                    // buyer_email is stored as Buyer_Account_No. These values
                                    // reach OrderPay in a dictionary whose keys have the same
                                    // names as fields of the settled order.
                                    string buyer_id = Request.QueryString["buyer_id"];
                                    string buyer_account_no = Request.QueryString["buyer_email"];
                                    string notify_id = Request.QueryString["notify_id"];
                                    string notify_time = Request.QueryString["notify_time"];
                                    string notify_type = Request.QueryString["notify_type"];


                                    Dictionary<string, object> notify = new Dictionary<string, object>();
                                    notify.Add("Buyer_ID", buyer_id);
                                    notify.Add("Buyer_Account_No", buyer_account_no);
                                    notify.Add("Notify_ID", notify_id);
                                    notify.Add("Notify_Time", notify_time);
                                    notify.Add("Notify_Type", notify_type);

                                    // "zhifubao_PC" matches the interface code the payment page
                                    // saved with the order. seller_id and total_fee are passed as
                                    // the platform returned them, and a false result leaves its
                                    // reason in failedReason.
                                    if (PRINENOR.Modules.Payonline.Core.Business.Payonline.OrderPay(order_no, outer_trx_no, "zhifubao_PC", PayType.Zhifubao_Online.ToString("d"), PayTypeConverter.Convert_Value_ToText(PayType.Zhifubao_Online.ToString("d")),
                                        seller_id, total_fee, notify, SystemConfig, out failedReason))
                                    {
                                        localSystem_ProcessResult = true;

                                        // Reads the settled order back. For a product order its
                                        // Biz_No is the bizno given to the payment page, kept in
                                        // shoppingOrderNo.
                                        PayonlineSucOrderInfo unifiedOrderEntity = PRINENOR.Modules.Payonline.Core.Business.Payonline.GetEntityByOrderNo(order_no);
                                        if (unifiedOrderEntity != null && unifiedOrderEntity.RID != 0
                                            && unifiedOrderEntity.Biz_Type == PRINENOR.Modules.Payonline.Core.Enums.Payonline.OrderBizType.ProductOrder.ToString("d"))
                                        {
                                            shoppingOrderNo = unifiedOrderEntity.Biz_No;
                                        }

                                        logContentBuilder.AppendLine("处理结果:本地系统订单处理成功！");
                                        LogHelper.Info(logSource, logContentBuilder.ToString());

                                    }
                                    else
                                    {
                                        localSystem_ProcessResult = false;
                                        localSystem_ProcessFailedReason = failedReason;
                                        logContentBuilder.AppendLine("处理结果:本地系统订单处理失败，失败原因：" + failedReason);
                                        LogHelper.Info(logSource, logContentBuilder.ToString());
                                    }
                                }
                            }
                            catch (System.Threading.ThreadAbortException)
                            {
                                //什么都不做，
                            }
                            catch (System.Exception ex)
                            {
                                // Only the message is kept and the flags stay as they were, so
                                // paymentplat_PayResult is true while localSystem_ProcessResult
                                // may still be false.
                                this.application_exceptionInfo = ex.Message;
                            }
                            #endregion
                        }
                        else
                        {
                            paymentplat_PayResult = false;
                            // Keeps the status text for display and returns, skipping local
                            // processing and logging.
                            paymentplat_PayFailedReason = "trade_status=" + Request.QueryString["trade_status"];
                            return;
                        }

                    }
                    else//验证失败
                    {
                        LogHelper.Debug(logSource, "参数验证失败！");
                        ShowErrorInfo("参数验证失败！");
                    }
                }
                else
                {
                    LogHelper.Debug(logSource, "参数验证失败！");
                    ShowErrorInfo("参数验证失败！");
                }


            }
        }

        /// <summary>
        /// Copies each query-string name and value into a sorted dictionary and logs them as one
        /// name=value list. A name repeated in the query string appears once, since the collection
        /// already joins its values with commas.
        /// </summary>
        public SortedDictionary<string, string> GetRequestGet()
        {
            int i = 0;
            SortedDictionary<string, string> sArray = new SortedDictionary<string, string>();
            NameValueCollection coll;
            //Load Form variables into NameValueCollection variable.
            coll = Request.QueryString;

            // Get names of all forms into a string array.
            string[] requestItem = coll.AllKeys;

            string logSource = "PRINENOR.Modules.Plugins.Payment.Zhifubao_PC return_url.aspx GetRequestGet(...)参数:";
            StringBuilder logContentBuilder = new StringBuilder();

            for (i = 0; i < requestItem.Length; i++)
            {
                sArray.Add(requestItem[i], Request.QueryString[requestItem[i]]);

                // Each pair gets a leading '&', and the first one is removed afterwards, so a=1
                // and b=2 are logged as a=1&b=2.
                logContentBuilder.Append("&");
                logContentBuilder.Append(requestItem[i] + "=" + Request.QueryString[requestItem[i]]);
            }

            string logContent = logContentBuilder.ToString();

            if (logContent.StartsWith("&"))
            {
                logContent = logContent.Remove(0, 1);
            }

            LogHelper.Debug(logSource, logContent);

            return sArray;
        }

        /// <summary>
        /// Writes the message in a centered box with a link back to /mycenter/ and ends the
        /// response. The empty catch does not cancel the abort, which the runtime raises again at
        /// the end of the catch, so the page still ends. Other exceptions are rethrown unchanged.
        /// </summary>
        public void ShowErrorInfo(string errorInfo)
        {

            try
            {
                Response.Write("<div style='background-color:#f5f5f5;height:200px;line-height:200px;text-align:center;border:1px solid #dddddd;'>" + errorInfo + "</div>");
                Response.Write("<hr />");
                Response.Write("<a href='/mycenter/'>返回会员中心</a>");
                Response.End();
            }
            catch (System.Threading.ThreadAbortException)
            {
                //什么都不做，
            }
            catch (System.Exception)
            {
                throw;
            }

        }


    }
}
