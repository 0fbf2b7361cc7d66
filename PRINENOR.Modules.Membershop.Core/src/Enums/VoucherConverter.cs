/*
 * Converts a voucher's stored usage flag to a Chinese label through the nested
 * VoucherUsingFlagConverter. Both overloads return null or empty input unchanged, parse the text
 * case-insensitively into Voucher.VoucherUsingFlag and switch on it. The second overload wraps the
 * label in a black font tag.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums
{
    public class VoucherConverter
    {
        /// <summary>
        /// 会员优惠券的使用标记
        /// </summary>
        public class VoucherUsingFlagConverter
        {
            /// <summary>
            /// 会员优惠券的使用标记的枚举描述信息获取函数
            /// </summary>
            /// <param name="value">使用标记枚举对应的键值</param>
            /// <returns>使用标记的枚举对应描述信息</returns>
            public static string Convert_Value_ToText(string value)
            {
                // The empty check comes first because Enum.Parse throws ArgumentException on empty
                // text.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // For example, "0" or "nouse" gives NoUse and 未用, and "1" gives Used and 已用. Since
                // 0 is a real member, a zero flag is shown as unused rather than skipped.
                Voucher.VoucherUsingFlag vc = (Voucher.VoucherUsingFlag)(System.Enum.Parse(typeof(Voucher.VoucherUsingFlag), value.ToString(), true));
                switch (vc)
                {
                    case Voucher.VoucherUsingFlag.NoUse:
                        return "未用";
                    case Voucher.VoucherUsingFlag.Used:
                        return "已用";
                    default:
                        // Other numbers, such as "2", parse without error and are returned
                        // unchanged.
                        return value.ToString();
                }
            }

            /// <summary>
            /// 会员优惠券的使用标记的枚举描述信息获取函数
            /// </summary>
            /// <param name="value">使用标记枚举对应的键值</param>
            /// <returns>使用标记的枚举对应描述信息</returns>
            public static string Convert_Value_ToText(string value, bool showColor)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                Voucher.VoucherUsingFlag vc = (Voucher.VoucherUsingFlag)(System.Enum.Parse(typeof(Voucher.VoucherUsingFlag), value.ToString(), true));
                switch (vc)
                {
                    case Voucher.VoucherUsingFlag.NoUse:
                        // Used and unused vouchers share the same black color, so only the label
                        // tells them apart.
                        return "<font color='#000000'>未用</font>";
                    case Voucher.VoucherUsingFlag.Used:
                        return "<font color='#000000'>已用</font>";
                    default:
                        return value.ToString();
                }
            }
        }
    }
}
