/*
 * Turns a stored SMS template-category status into a Chinese label, normal or disabled. Both
 * overloads parse the text case-insensitively into SMSTemplateCategoryStatus and switch on it, and
 * the second wraps the label in a colored HTML font tag.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums.SMS
{
    /// <summary>
    /// 模版类型的状态 - 转化器
    /// </summary>
    public class SMSTemplateCategoryStatusConverter
    {
        /// <summary>
        /// 模版类型的状态
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // Nothing is checked first, so null throws NullReferenceException and empty or unknown
            // text throws ArgumentException.
            SMSTemplateCategoryStatus vc = (SMSTemplateCategoryStatus)(System.Enum.Parse(typeof(SMSTemplateCategoryStatus), value.ToString(), true));
            switch (vc)
            {
                case SMSTemplateCategoryStatus.Enabled:
                    return "正常";
                case SMSTemplateCategoryStatus.Disabled:
                    return "停用";
                default:
                    // A number that parses but names no member returns the caller's text.
                    return value.ToString();
            }
        }

        /// <summary>
        /// 模版类型的状态
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            SMSTemplateCategoryStatus vc = (SMSTemplateCategoryStatus)(System.Enum.Parse(typeof(SMSTemplateCategoryStatus), value.ToString(), true));
            switch (vc)
            {
                case SMSTemplateCategoryStatus.Enabled:
                    // Enabled categories show green and disabled ones grey.
                    return "<font color='green'>正常</font>";
                case SMSTemplateCategoryStatus.Disabled:
                    return "<font color='#aaaaaa'>停用</font>";
                default:
                    return value.ToString();
            }
        }
    }
}
