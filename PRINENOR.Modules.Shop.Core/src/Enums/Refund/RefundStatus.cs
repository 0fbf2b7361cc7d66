/*
 * Defines the refund request status codes as string constants and converts them to labels,
 * optionally coloured for list pages. The codes do not sort in process order: 1011 and 1012 sit
 * between 100 and 102. So GetList fixes the order explicitly, and comparisons must use the exact
 * string, not a number or a prefix.
 */
using System.Collections.Generic;

namespace PRINENOR.Modules.Shop.Core.Enums.Refund
{
    /// <summary>
    /// 退单(服务)申请状态（va_Shop_OrderRefund.Refund_Status）。
    /// 100 -> 审核：仅退款 1012、退货退款 1011 -> 会员寄回 102 -> 收货 104；1012/104 -> 退款 106（原路退回时先 105，支付平台通知后 106 或 107）；
    /// 100 -> 拒绝 108（会员可修改后重新申请）；100/1011/108 -> 会员取消 109
    /// </summary>
    public class RefundStatus
    {
        /// <summary>待审核</summary>
        public const string WaitApprove = "100";
        /// <summary>审核通过，待会员寄回商品</summary>
        public const string WaitShip = "1011";
        /// <summary>审核通过待退款</summary>
        public const string WaitRefund = "1012";
        /// <summary>会员已寄回，待收货</summary>
        public const string Shipped = "102";
        /// <summary>已收货待退款</summary>
        public const string Received = "104";
        /// <summary>退款已提交支付平台，待其结果</summary>
        public const string RefundPosted = "105";
        /// <summary>已退款</summary>
        public const string Refunded = "106";
        /// <summary>退款失败</summary>
        public const string RefundFailed = "107";
        /// <summary>已拒绝</summary>
        public const string Refused = "108";
        /// <summary>已取消</summary>
        public const string Canceled = "109";

        public static List<string> GetList()
        {
            // Every constant appears here once. A new status must be added both here and to the
            // converter switch to be listed and labelled.
            return new List<string> { WaitApprove, WaitShip, WaitRefund, Shipped, Received, RefundPosted, Refunded, RefundFailed, Refused, Canceled };
        }
    }

    public class RefundStatusConverter
    {
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            string text;
            switch (value)
            {
                case RefundStatus.WaitApprove: text = "待审核"; break;
                case RefundStatus.WaitShip: text = "审核通过待寄回"; break;
                case RefundStatus.WaitRefund: text = "审核通过待退款"; break;
                case RefundStatus.Shipped: text = "已寄回待收货"; break;
                case RefundStatus.Received: text = "已收货待退款"; break;
                case RefundStatus.RefundPosted: text = "退款中"; break;
                case RefundStatus.Refunded: text = "已退款"; break;
                case RefundStatus.RefundFailed: text = "退款失败"; break;
                case RefundStatus.Refused: text = "已拒绝"; break;
                case RefundStatus.Canceled: text = "已取消"; break;
                default: return value;
            }
            if (!showColor) return text;
            // Colour rule: Refunded is green, Refused and Canceled are grey, RefundFailed is red,
            // and all pending states such as 100, 1011 or 105 are orange. For example, "107" gives
            // <font color='red'>退款失败</font>.
            string color = value == RefundStatus.Refunded ? "green" : (value == RefundStatus.Refused || value == RefundStatus.Canceled) ? "#aaaaaa" : value == RefundStatus.RefundFailed ? "red" : "#ff6600";
            return "<font color='" + color + "'>" + text + "</font>";
        }
    }
}
