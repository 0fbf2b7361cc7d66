/*
 * Turns a stored point-card type into a Chinese label: a free-consume card or a monthly
 * fixed-consume card. Both overloads parse the text case-insensitively into PointCardType and
 * switch on it.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums.PointCard
{
    /// <summary>
    /// 积分卡类型
    /// </summary>
    public class PointCardTypeConverter
    {
        /// <summary>
        /// 积分卡类型
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // Nothing is checked first, so null throws NullReferenceException and empty or unknown
            // text throws ArgumentException.
            PointCardType vc = (PointCardType)(System.Enum.Parse(typeof(PointCardType), value.ToString(), true));
            switch (vc)
            {
                case PointCardType.FreeConsume:
                    return "自由消费卡";
                case PointCardType.FixedConsume:
                    return "包月消费卡";
                default:
                    // Numeric text with no named member falls through and is returned unchanged.
                    return value.ToString();
            }
        }

        /// <summary>
        /// 积分卡类型
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            PointCardType vc = (PointCardType)(System.Enum.Parse(typeof(PointCardType), value.ToString(), true));
            switch (vc)
            {
                case PointCardType.FreeConsume:
                    return "<font color='#000000'>自由消费卡</font>";
                case PointCardType.FixedConsume:
                    // In this overload only the free-consume label gets a font tag; the monthly
                    // card label is returned as plain text.
                    return "包月消费卡";
                default:
                    return value.ToString();
            }
        }
    }
}
