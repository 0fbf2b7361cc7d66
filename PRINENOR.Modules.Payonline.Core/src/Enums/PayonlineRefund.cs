/*
 * Defines two refund enums: RefundStatus tracks progress from request sent (1) to complete (2),
 * and RefundResult records the outcome, where Fail is 0 and so is the default.
 */
namespace PRINENOR.Modules.Payonline.Core.Enums
{
    public class PayonlineRefund
    {
        public enum RefundStatus
        {
            /// <summary>
            /// 退款申请指令已发送
            /// </summary>
            RefundPost = 1,
            /// <summary>
            /// 退款完成
            /// </summary>
            RefundComplete = 2
        }

        public enum RefundResult
        {
            /// <summary>
            /// 失败
            /// </summary>
            Fail = 0,
            /// <summary>
            /// 成功
            /// </summary>
            Success = 1
        }
    }
}
