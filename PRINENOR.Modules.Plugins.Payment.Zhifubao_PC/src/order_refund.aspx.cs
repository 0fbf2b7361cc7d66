/*
 * Sends a refund request for an order that was already paid. It reads batch_no, batch_num and
 * detail_data from the query string and loads the settled order by unified_order_no. It then
 * checks that the configured seller still matches the one the order was paid to, stores a
 * temporary refund record keyed by batch_no, and writes out the request built by Submit. Each
 * failed step ends the response through ShowErrorInfo or Response.End, so later steps only run
 * after earlier ones passed. Shop and employee values from BasePage_Admin_Root are recorded as the
 * operator.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Modules.Plugins.Payment.Zhifubao_PC.ClassLibrary.SDK;
using PRINENOR.Modules.Plugins.Payment.Zhifubao_PC.ClassLibrary;
using PRINENOR.FX.WebBase;

namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_PC
{
    /// <summary>
    /// 退款接口
    /// </summary>
    public partial class order_refund : BasePage_Admin_Root
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            #region
            // unified_order_no is only validated through the lookup below: a null entity or RID 0
            // means no settled order exists.
            string unified_order_no = Request.QueryString["unified_order_no"];
            string batch_no = Request.QueryString["batch_no"];
            string batch_num = Request.QueryString["batch_num"];
            string detail_data = Request.QueryString["detail_data"];
            if (string.IsNullOrEmpty(batch_no))
            {
                ShowErrorInfo("参数[batch_no]的值无效！");
            }
            if (string.IsNullOrEmpty(batch_num))
            {
                ShowErrorInfo("参数[batch_num]的值无效！");
            }
            if (string.IsNullOrEmpty(detail_data))
            {
                ShowErrorInfo("参数[detail_data]的值无效！");
            }


            PayonlineSucOrderInfo unifiedOrderEntity = PRINENOR.Modules.Payonline.Core.Business.Payonline.GetEntityByOrderNo(unified_order_no);
            if (unifiedOrderEntity == null || unifiedOrderEntity.RID == 0)
            {
                // The order number is HTML-encoded before being echoed back.
                Response.Write("订单号为 " + HttpUtility.HtmlEncode(unified_order_no) + " 的统一支付订单不存在，不能进行退款!");
                Response.End();
            }

            #endregion


            // Same cut as on the payment page: the absolute URL before '?' with the raw path
            // removed leaves scheme, host and port. A '?' is present, because batch_no had to be
            // in the query string.
            string RefundBatchUrl = Request.Url.ToString().Substring(0, Request.Url.ToString().IndexOf("?"))
                    .Replace(Request.RawUrl.Substring(0, Request.RawUrl.ToString().IndexOf("?")), "");
            string notify_url = "";
            //支付宝调用的地址，需要在action和保存本地地址时使用
            notify_url = RefundBatchUrl + "/plugins/payment/zhifubao/pc/order_refund_notify_url.aspx";

            //把请求参数打包成数组
            Config zhifubaoConfig = new Config();

            #region
            // The order keeps the seller ID and account configured when it was paid. If the
            // configuration has changed since then, both values are shown and the refund is
            // refused.
            if (unifiedOrderEntity.Seller_ID != zhifubaoConfig.seller_id)
            {
                ShowErrorInfo("系统接口设置中的“收款支付宝用户ID”值“" + zhifubaoConfig.seller_id + "”与用户付款时“收款支付宝用户ID”值“" + unifiedOrderEntity.Seller_ID + "”不同，不能退款！");
            }

            if (unifiedOrderEntity.Seller_Account_No != zhifubaoConfig.seller_account_no)
            {
                ShowErrorInfo("系统接口设置中的“收款支付宝账号”值“" + zhifubaoConfig.seller_account_no + "”与用户付款时“收款支付宝账号”值“" + unifiedOrderEntity.Seller_Account_No + "”不同，不能退款！");
            }
            #endregion

            #region
            //先创建一个退款临时订单
            try
            {
                PayonlineRefundTempInfo entity = new PayonlineRefundTempInfo();
                // batch_no is the refund record's key, and the same value is sent as batch_no
                // below, which links the request to this record.
                entity.Refund_Trade_No = batch_no;
                entity.Order_No = unifiedOrderEntity.Order_No;
                entity.Factory_Code = unifiedOrderEntity.Factory_Code;
                entity.Factory_Name = unifiedOrderEntity.Factory_Name;
                entity.Payment_Interface_ID = unifiedOrderEntity.Payment_Interface_ID;
                entity.Payment_Interface_Name = unifiedOrderEntity.Payment_Interface_Name;
                entity.Seller_ID = unifiedOrderEntity.Seller_ID;
                entity.Seller_Account_No = unifiedOrderEntity.Seller_Account_No;
                entity.Biz_Type = unifiedOrderEntity.Biz_Type;
                entity.Biz_No = unifiedOrderEntity.Biz_No;
                entity.CardNo = unifiedOrderEntity.CardNo;
                entity.MemberID = unifiedOrderEntity.MemberID;
                entity.Member_Name = unifiedOrderEntity.Member_Name;
                entity.MobileNo = unifiedOrderEntity.MobileNo;
                entity.Buyer_ID = unifiedOrderEntity.Buyer_ID;
                entity.Buyer_Account_No = unifiedOrderEntity.Buyer_Account_No;
                entity.Buyer_Account_Name = unifiedOrderEntity.Buyer_Account_Name;
                entity.Certificate_Type = unifiedOrderEntity.Certificate_Type;
                entity.Certificate_No = unifiedOrderEntity.Certificate_No;
                entity.Bank_Code = unifiedOrderEntity.Bank_Code;
                entity.Bank_Name = unifiedOrderEntity.Bank_Name;
                entity.Bank_Card_Type = unifiedOrderEntity.Bank_Card_Type;
                entity.Product_Desc = unifiedOrderEntity.Product_Desc;
                entity.Request_Refund_Date = DateTime.Now;
                // detail_data is split on '^': part 1 must parse as a decimal amount and part 2 is
                // the reason, so "X^10.00^R" gives 10.00 and "R". Fewer than three parts, or a
                // non-numeric amount, throws, and the general catch turns that into an error page.
                entity.Request_Refund_Amount = decimal.Parse(detail_data.Split('^')[1]);
                entity.Request_Refund_Reason = detail_data.Split('^')[2];
                entity.BizTransaction_Type = unifiedOrderEntity.BizTransaction_Type;
                // Shop and operator come from the signed-in admin of the base page, not from the
                // order.
                entity.Shop_Code = this.ShopCode;
                entity.Shop_Name = this.ShopName;
                entity.Operator_Code = this.EmployeeID;
                entity.Operator_Name = this.EmployeeName;

                string failedReason = null;
                // A false result from Add ends the page with its reason, so no request is sent
                // without a stored refund record.
                if (!new PayonlineRefundTemp().Add(entity, out failedReason))
                {
                    ShowErrorInfo("创建临时退款单失败：" + failedReason);
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                //什么都不做，
            }
            catch (System.Exception ex)
            {
                // Any other exception, including a bad detail_data, ends the page here, so no
                // request goes out.
                ShowErrorInfo("创建临时退款单时发生异常：" + ex.Message);
            }

            #endregion

            SortedDictionary<string, string> sParaTemp = new SortedDictionary<string, string>();
            sParaTemp.Add("service", zhifubaoConfig.service_refund_by_pc);
            sParaTemp.Add("partner", zhifubaoConfig.partner);
            sParaTemp.Add("_input_charset", zhifubaoConfig.input_charset.ToLower());
            sParaTemp.Add("notify_url", notify_url);
            sParaTemp.Add("seller_user_id", zhifubaoConfig.seller_id);
            // The format uses a 24-hour clock, so 2:05:09 pm is written as 14:05:09 after the
            // date.
            sParaTemp.Add("refund_date", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            sParaTemp.Add("batch_no", batch_no);
            sParaTemp.Add("batch_num", batch_num);
            // detail_data is passed on exactly as received, the same string the amount and reason
            // were read from.
            sParaTemp.Add("detail_data", detail_data);

            string logSource = "PRINENOR.Modules.Plugins.Payment.Zhifubao_PC order_refund.aspx";
            LogHelper.Info(logSource, "开始发送退款请求……");

            // The refund request goes out the same way as a payment: the output of BuildRequest is
            // written as the response.
            string sHtmlText = new Submit().BuildRequest(sParaTemp, "get", "确认", logSource);
            Response.Write(sHtmlText);
        }

        /// <summary>
        /// Only the message is written before Response.End stops the page, with no link back.
        /// </summary>
        public void ShowErrorInfo(string errorInfo)
        {
            Response.Write(errorInfo);
            Response.End();
        }
    }
}
