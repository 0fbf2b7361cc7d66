/*
 * Turns a stored voucher donate type into a Chinese label: free, charge-linked or consume-linked
 * donation. Each overload parses the text case-insensitively into VoucherDonateType and switches
 * on it, and the two-argument form wraps the label in an HTML font tag.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums
{
    /// <summary>
    /// 会员赠送的 消费券的类型
    /// </summary>
    public class VoucherDonateTypeConverter
    {
        /// <summary>
        /// 会员赠送的 消费券的类型
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // Without a guard, null throws NullReferenceException, and empty or unknown text
            // throws ArgumentException from Enum.Parse.
            VoucherDonateType vc = (VoucherDonateType)(System.Enum.Parse(typeof(VoucherDonateType), value.ToString(), true));
            switch (vc)
            {
                case VoucherDonateType.FreeDonate:
                    return "自由赠送";
                case VoucherDonateType.ChargeDonate:
                    return "充值赠送";
                case VoucherDonateType.ConsumeDonate:
                    return "消费赠送";
                default:
                    // Numeric text that parses but names no member falls through and returns the
                    // input.
                    return value.ToString();
            }
        }

        /// <summary>
        /// 会员赠送的 消费券的类型
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            VoucherDonateType vc = (VoucherDonateType)(System.Enum.Parse(typeof(VoucherDonateType), value.ToString(), true));
            switch (vc)
            {
                case VoucherDonateType.FreeDonate:
                    // Free donations show green, and charge and consume donations grey.
                    return "<font color='green'>自由赠送</font>";
                case VoucherDonateType.ChargeDonate:
                    return "<font color='#aaaaaa'>充值赠送</font>";
                case VoucherDonateType.ConsumeDonate:
                    return "<font color='#aaaaaa'>消费赠送</font>";
                default:
                    return value.ToString();
            }
        }
    }
}
