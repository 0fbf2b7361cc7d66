/*
 * Starts the money refund for an approved refund request. It reads refundID from the query string,
 * then loads the request and its original order. Next it finds the unified payment record and the
 * payment interface recorded on the order. Finally it redirects the browser to that interface's
 * refund URL, with the refund details in the query string. Every failed check writes a message and
 * ends the response, so each later step runs only when the earlier lookups succeeded. All work
 * happens on the first load; a postback does nothing beyond the refundID check.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;

using PRINENOR.Modules.Shop.Core.Enums;
using PRINENOR.Modules.Shop.Core.Enums.Order.Converter;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Models.Sale;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core.Enums;
using PRINENOR.Modules.Payonline.Core.Models;

using System.Data.SqlClient;

using PRINENOR.BizComponents.SystemBasic;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.CommonEntities;

namespace PRINENOR.Modules.Shop.Admin.sale
{
    public partial class refund_money : PRINENOR.Modules.Shop.WebBase.BasePage_Edit
    {
        public OrderRefundInfo orderRefundInfo;
        public OrderInfo orderInfo;
        private int RID;
        private PRINENOR.Modules.Shop.Core.Business.Sale.OrderRefund orderRefund = new PRINENOR.Modules.Shop.Core.Business.Sale.OrderRefund();
        private PRINENOR.Modules.Shop.Core.Business.Sale.Order order = new PRINENOR.Modules.Shop.Core.Business.Sale.Order();

        protected void Page_Load(object sender, EventArgs e)
        {
            RID = context.GetIntFromQueryString("refundID");
            // The code treats -1 as a missing or invalid refundID, and Response.End stops the page
            // so that no later step runs.
            if (RID == -1)
            {
                Response.Write("参数[refundID]的值无效！");
                Response.End();
            }

            if (!IsPostBack)
            {
                orderRefundInfo = this.orderRefund.GetEntity(RID, true, true, true);
                // An RID of 0 is taken to mean that no refund request was found.
                if (orderRefundInfo.RID == 0)
                {
                    Response.Write("退单申请不存在或已经删除!");
                    Response.End();
                }
                // Refunding is allowed only in the Received or WaitRefund states; any other status
                // stops here.
                if (orderRefundInfo.Refund_Status != PRINENOR.Modules.Shop.Core.Enums.Refund.RefundStatus.Received && orderRefundInfo.Refund_Status != PRINENOR.Modules.Shop.Core.Enums.Refund.RefundStatus.WaitRefund)
                {
                    Response.Write("只有当退单申请的状态为“审核通过待退款”或“已收货待退款”时，才能进行退款!");
                    Response.End();
                }

                orderInfo = this.order.GetEntity(orderRefundInfo.Order_No, false);
                if (orderInfo.Order_ID == 0)
                {
                    Response.Write("原始订单不存在或已经删除!");
                    Response.End();
                }

                //获得统一支付订单
                PayonlineSucOrderInfo theUserPayInfo = PRINENOR.Modules.Payonline.Core.Business.Payonline.GetEntityByBizNo(PRINENOR.Modules.Payonline.Core.Enums.Payonline.OrderBizType.ProductOrder.ToString("d"), orderInfo.Order_No);
                // Without a unified payment record there is no platform trade number to refund
                // against, so the page stops.
                if (theUserPayInfo == null || theUserPayInfo.RID == 0) { Response.Write("统一支付订单不存在，不能进行退款!"); Response.End(); }

                //通过订单，查找支付平台
                DataTable dt = PRINENOR.BizComponents.SystemBasic.DataInterface.PaymentInterface.GetDataList("Interface_ID='" + (orderInfo.Payment_Interface_ID ?? "").Replace("'", "''") + "'", "RID ASC");
                // Only the first matching interface row is used. Single quotes in
                // Payment_Interface_ID were doubled above so that the filter value stays one
                // string literal.
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow drPaymentInterface = dt.Rows[0];
                    string interfaceRADURL = drPaymentInterface["Interface_Refund_URL"].ToString();

                    string paymentParam = null;
                    string unifiedOrderNo = theUserPayInfo.Order_No;
                    // The batch number is the local time as a 17-digit string down to
                    // milliseconds, and the batch holds one refund.
                    string batchNo = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                    string batchNum = "1";
                    // Fields are joined with ^, and the reason has ^, | and # replaced by spaces
                    // so it cannot split the record. The amount is fixed to two decimals, so 12.5
                    // becomes 12.50.
                    string detailData = theUserPayInfo.PaymentPlat_Trade_No + "^" + orderRefundInfo.Expect_Refund_Amount.ToString("F2") + "^" + (orderRefundInfo.Refund_Reason ?? "").Replace("^", " ").Replace("|", " ").Replace("#", " ");
                    // Only the order number and the detail data are URL-encoded, since batch_no
                    // and batch_num hold digits only.
                    paymentParam = "unified_order_no=" + HttpUtility.UrlEncode(unifiedOrderNo) + "&batch_no=" + batchNo + "&batch_num=" + batchNum + "&detail_data=" + HttpUtility.UrlEncode(detailData);

                    // With endResponse set to true the redirect stops the page. The return keeps
                    // the else branch from running.
                    Response.Redirect(interfaceRADURL + "?" + paymentParam, true);
                    return;
                }
                else
                {
                    Response.Write("未能根据订单中所记录的支付接口 " + orderInfo.Payment_Interface_ID + " 找到相关的接口配置信息!");
                    Response.End();
                }
            }
        }
    }
}
