/*
 * Adds the refund request's key columns, the order it belongs to, its status code and reason, and
 * the expected and actual refund amounts.
 */
using System;

namespace PRINENOR.Modules.Shop.Core.Models.Sale
{
    /// <summary>
    /// 退单(服务)申请（表 va_Shop_OrderRefund）：后台退款所用的列。
    /// 状态：100-待审核 1012-审核通过待退款 104-已收货待退款 107-退款失败
    /// </summary>
    public partial class OrderRefundInfo
    {
        public int RID { get; set; }
        public string Refund_No { get; set; }
        public int Order_ID { get; set; }
        public string Order_No { get; set; }
        public string MemberID { get; set; }
        public string Refund_Status { get; set; }
        public string Refund_Reason { get; set; }
        /// <summary>
        /// Expected and actual amounts are separate fields; neither is derived from the other here.
        /// </summary>
        public decimal Expect_Refund_Amount { get; set; }
        public decimal Actual_Refund_Amount { get; set; }
        public DateTime Create_Date { get; set; }
    }
}
