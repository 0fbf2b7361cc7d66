/*
 * Turns a stored contact-category status into a Chinese label, normal or disabled. Both overloads
 * parse the text case-insensitively into SMSTelBookContactCategoryStatus and switch on it, and the
 * second wraps the label in a colored HTML font tag.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums.SMS
{
    /// <summary>
    /// 会员联系人分类状态 - 转换器
    /// </summary>
    public class SMSTelBookContactCategoryStatusConverter
    {
        /// <summary>
        /// 会员联系人分类状态
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // There is no guard, so null throws NullReferenceException and empty or unknown text
            // throws ArgumentException from Enum.Parse.
            SMSTelBookContactCategoryStatus vc = (SMSTelBookContactCategoryStatus)(System.Enum.Parse(typeof(SMSTelBookContactCategoryStatus), value.ToString(), true));
            switch (vc)
            {
                case SMSTelBookContactCategoryStatus.Enabled:
                    return "正常";
                case SMSTelBookContactCategoryStatus.Disabled:
                    return "停用";
                default:
                    // Numeric text with no named member parses, matches no case and is returned as
                    // given.
                    return value.ToString();
            }
        }

        /// <summary>
        /// 会员联系人分类状态
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            SMSTelBookContactCategoryStatus vc = (SMSTelBookContactCategoryStatus)(System.Enum.Parse(typeof(SMSTelBookContactCategoryStatus), value.ToString(), true));
            switch (vc)
            {
                case SMSTelBookContactCategoryStatus.Enabled:
                    // Enabled categories show green and disabled ones grey.
                    return "<font color='green'>正常</font>";
                case SMSTelBookContactCategoryStatus.Disabled:
                    return "<font color='#aaaaaa'>停用</font>";
                default:
                    return value.ToString();
            }
        }
    }
}
