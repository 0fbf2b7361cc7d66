/*
 * Turns a stored charge-item donate type, given as text, into a Chinese label for display. Each
 * overload parses the text case-insensitively into ChargeItemDonateType and switches on the
 * result. The one-argument form returns the bare label, and the two-argument form returns the same
 * labels wrapped in HTML font tags.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums
{
    /// <summary>
    /// 会员赠送的 充值项目的类型
    /// </summary>
    public class ChargeItemDonateTypeConverter
    {
        /// <summary>
        /// 会员赠送的 充值项目的类型
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // There is no null or empty guard here. A null value throws NullReferenceException at
            // value.ToString(), and empty or unknown text makes Enum.Parse throw
            // ArgumentException.
            ChargeItemDonateType vc = (ChargeItemDonateType)(System.Enum.Parse(typeof(ChargeItemDonateType), value.ToString(), true));
            switch (vc)
            {
                case ChargeItemDonateType.FreeDonate:
                    return "自由赠送";
                case ChargeItemDonateType.ChargeDonate:
                    return "充值赠送";
                case ChargeItemDonateType.ConsumeDonate:
                    return "消费赠送";
                default:
                    // Reached when the text parses to a value with no case above, such as a
                    // numeric string outside the named members; the caller's text is returned
                    // unchanged.
                    return value.ToString();
            }
        }

        /// <summary>
        /// 会员赠送的 充值项目的类型
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            ChargeItemDonateType vc = (ChargeItemDonateType)(System.Enum.Parse(typeof(ChargeItemDonateType), value.ToString(), true));
            switch (vc)
            {
                // Free donations are shown green, and charge or consume donations grey.
                case ChargeItemDonateType.FreeDonate:
                    return "<font color='green'>自由赠送</font>";
                case ChargeItemDonateType.ChargeDonate:
                    return "<font color='#aaaaaa'>充值赠送</font>";
                case ChargeItemDonateType.ConsumeDonate:
                    return "<font color='#aaaaaa'>消费赠送</font>";
                default:
                    return value.ToString();
            }
        }
    }
}
