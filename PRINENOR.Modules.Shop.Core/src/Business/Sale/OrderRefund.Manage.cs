/*
 * Carries a refund application through the merchant's steps: approve or refuse it, confirm goods
 * received back, and pay the refund. The refund is paid either directly (member account or another
 * path) or by confirming an original-route refund that was made on the payment platform. Each step
 * checks the application's current status with CheckStatus, then calls the shared ChangeStatus.
 * ChangeStatus updates the application under an old-status guard, optionally updates the original
 * order, runs any extra work, and logs, all in one transaction. Finish is the common end point: it
 * marks the application refunded and closes the original order.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Modules.Shop.Core.Enums.Refund;
using PRINENOR.Modules.Shop.Core.Models.Sale;

namespace PRINENOR.Modules.Shop.Core.Business.Sale
{
    /// <summary>
    /// 退单(服务)申请：商家的审核、拒绝、收货、退款，以及列表查询
    /// </summary>
    public partial class OrderRefund
    {
        /// <summary>
        /// Row count for the same filter, used together with the paged GetDataList.
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            return refunds.GetDataListCnt(sqlFilter);
        }

        /// <summary>
        /// 退单申请列表（分页）
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            return refunds.GetDataList(currPage, pageSize, sqlFilter, orderBy);
        }

        /// <summary>
        /// 退单商品列表
        /// </summary>
        public DataTable GetRefundItemDataList(string sqlFilter, string orderBy)
        {
            return refundItems.GetDataList(sqlFilter, orderBy);
        }

        /// <summary>
        /// 批准申请：仅退款（1）的待退款，退货退款（2）的待会员寄回商品；refundType 为空时按会员申请的类型
        /// </summary>
        public bool Approve(int refundID, string refundType, string operatorType, string operatorCode, string operatorName, string shopCode, string shopName, object systemConfig, out string errorInfo)
        {
            // Only an application still waiting for approval can be approved.
            OrderRefundInfo info = refunds.GetEntity(refundID);
            if (!CheckStatus(info, null, out errorInfo, RefundStatus.WaitApprove)) return false;
            // An empty refundType falls back to the type the member asked for; any value other
            // than "1" or "2" is refused.
            if (string.IsNullOrEmpty(refundType)) refundType = info.Refund_Type;
            if (refundType != "1" && refundType != "2")
            {
                errorInfo = "未知的退单类型：" + refundType;
                return false;
            }
            // Type "2" (goods returned) moves on to WaitShip, and type "1" goes to WaitRefund. The
            // same value is written to both the application and the order, through separate
            // parameter arrays, because one SqlParameter cannot sit in two commands' parameter
            // collections.
            return ChangeStatus(info, refundType == "2" ? RefundStatus.WaitShip : RefundStatus.WaitRefund,
                "Refund_Type=@Refund_Type", new[] { Param("@Refund_Type", refundType) },
                "Is_Refund_Approved='1',Refund_Type=@Refund_Type", new[] { Param("@Refund_Type", refundType) },
                operatorType, operatorCode, operatorName, "批准退单申请（" + (refundType == "2" ? "退货退款，请寄回商品" : "仅退款") + "）", "Approve", out errorInfo);
        }

        /// <summary>
        /// 拒绝申请（须写明原因）；会员可修改后重新申请
        /// </summary>
        public bool Refuse(int refundID, string operatorType, string operatorCode, string operatorName, string remark, out string errorInfo)
        {
            OrderRefundInfo info = refunds.GetEntity(refundID);
            if (!CheckStatus(info, null, out errorInfo, RefundStatus.WaitApprove)) return false;
            if (string.IsNullOrEmpty(remark))
            {
                errorInfo = "请填写拒绝的原因！";
                return false;
            }
            // The original order is not touched, so the order stays marked as having a refund
            // application.
            return ChangeStatus(info, RefundStatus.Refused, null, null, null, null, operatorType, operatorCode, operatorName, "拒绝退单申请，原因：" + remark, "Refuse", out errorInfo);
        }

        /// <summary>
        /// 确认收到会员寄回的商品，商品退回库存
        /// </summary>
        public bool TakeProducts(int refundID, string operatorCode, string operatorName, string shopCode, string shopName, object systemConfig, out string errorInfo)
        {
            // Items are loaded because each returned quantity goes back to stock.
            OrderRefundInfo info = GetEntity(refundID, true, false, false);
            if (!CheckStatus(info, null, out errorInfo, RefundStatus.Shipped)) return false;
            // Always logged as an admin action. The restock runs in the callback, so it commits or
            // rolls back with the status change to Received.
            return ChangeStatus(info, RefundStatus.Received, null, null, null, null, OPERATOR_ADMIN, operatorCode, operatorName, "确认收到寄回的商品，商品退回库存", "TakeProducts", out errorInfo,
                trans =>
                {
                    foreach (OrderRefundItemInfo item in info.Items)
                        Commodity.Product.TakeStock(item.Product_ID, item.SKU_ID, -item.Quantity, trans);
                });
        }

        /// <summary>
        /// 退款。途径 1（退到会员账户：申退金额记入会员的账户余额与账户流水）、9（其它）：按申退金额退款完成，原订单记为已退款并关闭；
        /// 2（原路退回）：原订单须经支付平台支付，记下途径，再到支付平台退款（RefundPostToInterface）
        /// </summary>
        public bool RefundPost(int refundID, string refundPath, string remark, string operatorCode, string operatorName, string shopCode, string shopName, PRINENOR.FX.Core.Config.SystemConfig systemConfig, out string errorInfo)
        {
            OrderRefundInfo info = refunds.GetEntity(refundID);
            // A refund may be paid when waiting for refund, when goods have been received, or
            // again after a failed original-route refund.
            if (!CheckStatus(info, null, out errorInfo, RefundStatus.WaitRefund, RefundStatus.Received, RefundStatus.RefundFailed)) return false;
            string desc = string.IsNullOrEmpty(remark) ? "" : "，备注：" + remark;
            // For the original route this only records Refund_Path='2' and keeps the current
            // status. The refund is completed later by RefundPostToInterface.
            if (refundPath == "2")
            {
                // The route is allowed only when the original order has a Payment_Interface_ID.
                if (string.IsNullOrEmpty(refundOrders.GetEntity(info.Order_ID).Payment_Interface_ID))
                {
                    errorInfo = "原订单未使用支付平台的支付接口付款，不能原路退回！";
                    return false;
                }
                return ChangeStatus(info, info.Refund_Status, "Refund_Path='2'", null, null, null, OPERATOR_ADMIN, operatorCode, operatorName,
                    "退款途径：原路退回，到支付平台退款" + desc, "RefundPost", out errorInfo);
            }
            Action<SqlTransaction> toAccount = null;
            if (refundPath == "1")
                toAccount = trans =>
                {
                    if (!new PRINENOR.BizComponents.Member.Core.Business.MemberAccountBook().Add(info.MemberID, info.Expect_Refund_Amount, DateTime.Now, operatorCode, operatorName,
                            shopCode, shopName, "商城退单退款（退单号：" + info.Refund_No + "）", systemConfig, trans))
                        throw new Exception("退款记入会员账户失败！");
                };
            // Any path other than "1" and "2" is finished as another route with no money movement
            // in code. The expected amount becomes the actual amount, e.g. 59.90 is logged as
            // "59.90".
            return Finish(info, refundPath, info.Expect_Refund_Amount, operatorCode, operatorName,
                "已退款" + (refundPath == "1" ? "到会员账户" : "（其它途径）") + "，退款金额：" + info.Expect_Refund_Amount.ToString("F2") + desc, "RefundPost", out errorInfo, toAccount);
        }

        /// <summary>
        /// 到支付平台退款之后：按在线支付（va_Payonline_Refunds / _Refund_Temp，支付插件退款时写入）该订单的退款记录，
        /// 成功的退款完成；已提交待支付平台通知的为退款中（通知到达后由在线支付置为已退款或退款失败）；失败的为退款失败。
        /// isFirstTimeToPostRefund 为 false 时是退款失败（或退款中）后的再次确认
        /// </summary>
        public bool RefundPostToInterface(int refundID, string operatorCode, string operatorName, string shopCode, string shopName, bool isFirstTimeToPostRefund, out string errorInfo)
        {
            OrderRefundInfo info = refunds.GetEntity(refundID);
            // A first attempt starts from WaitRefund or Received; a repeat check starts from
            // RefundFailed or RefundPosted.
            bool ok = isFirstTimeToPostRefund
                ? CheckStatus(info, null, out errorInfo, RefundStatus.WaitRefund, RefundStatus.Received)
                : CheckStatus(info, null, out errorInfo, RefundStatus.RefundFailed, RefundStatus.RefundPosted);
            if (!ok) return false;
            // Requires that RefundPost has already recorded path "2" on the application.
            if (info.Refund_Path != "2")
            {
                errorInfo = "退款途径不是原路退回，请先选择原路退回！";
                return false;
            }
            SqlParameter[] parms = { Param("@Biz_No", info.Order_No) };
            // The payment records are matched by order number and the product-order business type;
            // only the newest row (highest RID) decides the outcome.
            DataTable dt = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text,
                "SELECT * FROM " + DBConfig.Tb_Prefix + "Payonline_Refunds WHERE Biz_Type='" + BIZTYPE_PRODUCTORDER + "' AND Biz_No=@Biz_No ORDER BY RID DESC", parms).Tables[0];
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                string result = dr["Refund_Result"].ToString();
                // Success is recognised as "1" or "SUCCESS".
                if (result == "1" || result == "SUCCESS")
                {
                    // Uses the refunded amount, or the requested amount when the refunded amount
                    // is null or 0. Example: Refund_Amount 0 and Request_Refund_Amount 59.90 give
                    // 59.90.
                    decimal amount = dr["Refund_Amount"] == DBNull.Value || Convert.ToDecimal(dr["Refund_Amount"]) == 0 ? Convert.ToDecimal(dr["Request_Refund_Amount"]) : Convert.ToDecimal(dr["Refund_Amount"]);
                    return Finish(info, "2", amount, operatorCode, operatorName, "已原路退回，退款金额：" + amount.ToString("F2") + "（支付平台退款交易号：" + dr["Refund_Trade_No"] + "）", "RefundPostToInterface", out errorInfo);
                }
                // Any other non-empty result marks the application RefundFailed (logged once per
                // call, even if it was already failed). errorInfo is then overwritten with the
                // platform's result.
                if (!string.IsNullOrEmpty(result))
                {
                    ChangeStatus(info, RefundStatus.RefundFailed, null, null, null, null, OPERATOR_ADMIN, operatorCode, operatorName, "支付平台退款失败：" + result, "RefundPostToInterface", out errorInfo);
                    errorInfo = "支付平台退款失败：" + result;
                    return false;
                }
            }
            // With no result yet, a row in the pending table or a row in the refunds table means
            // the refund has been submitted, so the application waits in RefundPosted.
            if (Convert.ToInt32(SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text,
                "SELECT COUNT(*) FROM " + DBConfig.Tb_Prefix + "Payonline_Refund_Temp WHERE Biz_Type='" + BIZTYPE_PRODUCTORDER + "' AND Biz_No=@Biz_No", Param("@Biz_No", info.Order_No))) > 0
                || dt.Rows.Count > 0)
            {
                // An application already in RefundPosted returns true without a new log row.
                if (info.Refund_Status == RefundStatus.RefundPosted) return true;
                return ChangeStatus(info, RefundStatus.RefundPosted, null, null, null, null, OPERATOR_ADMIN, operatorCode, operatorName, "退款已提交支付平台，等待支付平台的退款结果", "RefundPostToInterface", out errorInfo);
            }
            // Nothing found on the platform for this order, so the status is left unchanged.
            errorInfo = "支付平台尚无该订单的退款记录，请先到支付平台退款！";
            return false;
        }

        /// <summary>在线支付的业务类型：网店订单（Payonline.Core Enums.Payonline.OrderBizType.ProductOrder）</summary>
        private const string BIZTYPE_PRODUCTORDER = "2";

        /// <summary>
        /// 退款完成：申请为已退款（实退金额、退款途径、完成时间），原订单记为已退款并关闭（同在线支付的退款通知）
        /// </summary>
        private bool Finish(OrderRefundInfo info, string refundPath, decimal amount, string operatorCode, string operatorName, string desc, string method, out string errorInfo, Action<SqlTransaction> more = null)
        {
            DateTime now = DateTime.Now;
            // The application gets path, actual amount and finish time. The order is closed and
            // marked refunded with the same amount and time, and each update gets its own
            // parameter objects. The optional more callback (the account credit) runs in the same
            // transaction.
            return ChangeStatus(info, RefundStatus.Refunded,
                "Refund_Path=@Path,Actual_Refund_Amount=@Amount,Refund_Finish_Date=@Date", new[] { Param("@Path", refundPath), Param("@Amount", amount), Param("@Date", now) },
                "Order_Status='" + Enums.Order.Status.Closed + "',Is_Refunded='1',Refund_Date=@Date,Refund_Amount=@Amount", new[] { Param("@Date", now), Param("@Amount", amount) },
                OPERATOR_ADMIN, operatorCode, operatorName, desc, method, out errorInfo, more);
        }
    }
}
