/*
 * Maps a PayType value, given as text, to the Chinese name of the payment method shown for member
 * orders. It covers twelve named methods and has no coloured variant.
 */
namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    using System;

    /// <summary>
    /// 部件会员订单支付类型转换器(将枚举型转换为文本值)
    /// </summary>
    public class PayTypeConverter
    {
        /// <summary>
        /// 将支付类型Value转成其对应的文本
        /// </summary>
        public static string Convert_Value_ToText(string value)
        {
            // Ignores case and accepts a member number. A null, empty or unknown name throws, so
            // callers must pass a stored PayType value.
            PayType payAccountType = (PayType)Enum.Parse(typeof(PayType), value.ToString(), true);
            switch (payAccountType)
            {
                case PayType.PointCard:
                    return "计次卡划次";

                case PayType.Wallet:
                    return "会员卡";

                case PayType.Cash:
                    return "现金";

                case PayType.MasterCard:
                    return "信用卡";

                case PayType.DebitCard:
                    return "借记卡";

                case PayType.Zhifubao:
                    return "支付宝";

                case PayType.Weixin:
                    return "微信";

                case PayType.Voucher:
                    return "代金券";

                case PayType.Point:
                    return "积分抵扣";

                case PayType.NormalPoint:
                    return "赠品划次";

                case PayType.Qianfeijizhang:
                    return "欠费记账";

                case PayType.Other:
                    return "其他";

                // Only a number naming no member gets here, and its text is returned unchanged.
                default:
                    return value.ToString();
            }
        }
    }
}
