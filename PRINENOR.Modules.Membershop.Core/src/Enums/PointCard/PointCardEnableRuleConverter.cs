/*
 * Maps a stored point-card enable rule to a Chinese label: effective immediately, or from the
 * start of next month. Both overloads parse the text case-insensitively into PointCardEnableRule,
 * and the second wraps the label in a colored HTML font tag.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums.PointCard
{
    /// <summary>
    /// 积分卡启用规则 - PointCard_EnableRule
    /// </summary>
    public class PointCardEnableRuleConverter
    {
        /// <summary>
        /// 积分卡启用规则 - PointCard_EnableRule
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // There is no null or empty guard, so null throws NullReferenceException and empty
            // text throws ArgumentException from Enum.Parse.
            PointCardEnableRule vc = (PointCardEnableRule)(System.Enum.Parse(typeof(PointCardEnableRule), value.ToString(), true));
            switch (vc)
            {
                case PointCardEnableRule.Enable_Immediate:
                    return "即时生效";
                case PointCardEnableRule.Enable_NextMonth:
                    return "月初生效";
                default:
                    // Parsed values with no case, such as an out-of-range number, return the input
                    // text.
                    return value.ToString();
            }
        }

        /// <summary>
        /// 积分卡启用规则 - PointCard_EnableRule
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            PointCardEnableRule vc = (PointCardEnableRule)(System.Enum.Parse(typeof(PointCardEnableRule), value.ToString(), true));
            switch (vc)
            {
                case PointCardEnableRule.Enable_Immediate:
                    // Immediate activation is green and next-month activation grey.
                    return "<font color='green'>即时生效</font>";
                case PointCardEnableRule.Enable_NextMonth:
                    return "<font color='#aaaaaa'>月初生效</font>";
                default:
                    return value.ToString();
            }
        }
    }
}
