/*
 * Turns a stored point donate type into a Chinese label: free, charge-linked or consume-linked
 * donation. Each overload parses the text case-insensitively into PointDonateType and switches on
 * it, and the two-argument form wraps the label in an HTML font tag.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums
{
    /// <summary>
    /// 会员赠送的 积分的类型
    /// </summary>
    public class PointDonateTypeConverter
    {
        /// <summary>
        /// 会员赠送的 积分的类型
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // Without a guard, null throws NullReferenceException, and empty or unknown text
            // throws ArgumentException from Enum.Parse.
            PointDonateType vc = (PointDonateType)(System.Enum.Parse(typeof(PointDonateType), value.ToString(), true));
            switch (vc)
            {
                case PointDonateType.FreeDonate:
                    return "自由赠送";
                case PointDonateType.ChargeDonate:
                    return "充值赠送";
                case PointDonateType.ConsumeDonate:
                    return "消费赠送";
                default:
                    // Numeric text that parses but names no member ends here and returns the
                    // input.
                    return value.ToString();
            }
        }

        /// <summary>
        /// 会员赠送的 积分的类型
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            PointDonateType vc = (PointDonateType)(System.Enum.Parse(typeof(PointDonateType), value.ToString(), true));
            switch (vc)
            {
                case PointDonateType.FreeDonate:
                    // Free donations show green, and charge and consume donations grey.
                    return "<font color='green'>自由赠送</font>";
                case PointDonateType.ChargeDonate:
                    return "<font color='#aaaaaa'>充值赠送</font>";
                case PointDonateType.ConsumeDonate:
                    return "<font color='#aaaaaa'>消费赠送</font>";
                default:
                    return value.ToString();
            }
        }
    }
}
