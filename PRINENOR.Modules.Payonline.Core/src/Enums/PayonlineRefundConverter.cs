/*
 * Turns refund status and refund result codes into Chinese display text for the PayonlineRefund
 * enums. Each nested converter parses the input case-insensitively into its enum. It returns fixed
 * text for two known members and hands back the input string for anything else.
 */
using System;
using PRINENOR.FX.Core;

namespace PRINENOR.Modules.Payonline.Core.Enums
{
    public class PayonlineRefundConverter
    {
        /// <summary>
        /// 退款状态（RefundStatus）
        /// </summary>
        public class RefundStatusConverter
        {
            /// <summary>
            /// Null or empty input comes back unchanged and no parse is attempted. A string that
            /// names no member makes Enum.Parse throw ArgumentException rather than reach the
            /// default branch.
            /// </summary>
            public static string Convert_Value_ToText(string value)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                // ignoreCase is true, so "refundcomplete" matches RefundComplete. A numeric string
                // such as "7" also parses, even when no member has that value, and then reaches
                // the default branch.
                PayonlineRefund.RefundStatus enum_value = (PayonlineRefund.RefundStatus)Enum.Parse(typeof(PayonlineRefund.RefundStatus), value.ToString(), true);

                switch (enum_value)
                {
                    case PayonlineRefund.RefundStatus.RefundPost:
                        return "退款申请已提交";
                    case PayonlineRefund.RefundStatus.RefundComplete:
                        return "退款完成";                    
                    // The default returns the caller's original string with its original casing,
                    // for example "7" for a numeric input.
                    default:
                        return value.ToString();
                }
            }
        }
        
        /// <summary>
        /// 退款结果（RefundResult）
        /// </summary>
        public class RefundResultConverter
        {
            /// <summary>
            /// Uses the same empty check, case-insensitive parse and fallback as the status
            /// converter, over the RefundResult enum.
            /// </summary>
            public static string Convert_Value_ToText(string value)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                PayonlineRefund.RefundResult enum_value = (PayonlineRefund.RefundResult)Enum.Parse(typeof(PayonlineRefund.RefundResult), value.ToString(), true);

                switch (enum_value)
                {
                    case PayonlineRefund.RefundResult.Fail:
                        return "退款失败";
                    case PayonlineRefund.RefundResult.Success:
                        return "退款成功";                    
                    default:
                        return value.ToString();
                }
            }
        }        
    }
}
