/*
 * Turns a stored SMS template status, given as text holding an enum name or number, into its
 * Chinese display label. One overload returns plain text and the other returns the label inside an
 * HTML font tag. Both overloads parse the input the same way.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums.SMS
{
    /// <summary>
    /// SMSTemplateStatus转换器
    /// </summary>
    public class SMSTemplateStatusConverter
    {
        /// <summary>
        /// 将值转换为文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // Parsing ignores case, so "enabled" and "Enabled" both match. value must be non-null,
            // and text that is neither a member name nor a number makes Enum.Parse throw.
            SMSTemplateStatus enumSMSTemplateStatus = (SMSTemplateStatus)System.Enum.Parse(typeof(SMSTemplateStatus), value.ToString(), true);

            switch (enumSMSTemplateStatus)
            {
                case SMSTemplateStatus.Enabled: return "正常";
                case SMSTemplateStatus.Disabled: return "停用";
                // A number that parses but names no member falls through to here, and the caller
                // gets its own input text back.
                default: return value.ToString();
            }
        }

        /// <summary>
        /// 将值转换为文本
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor">是否显示颜色</param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            SMSTemplateStatus enumSMSTemplateStatus = (SMSTemplateStatus)System.Enum.Parse(typeof(SMSTemplateStatus), value.ToString(), true);

            switch (enumSMSTemplateStatus)
            {
                // Enabled templates show green and disabled ones light grey in the returned font
                // markup.
                case SMSTemplateStatus.Enabled: return "<font color='green'>正常</font>";
                case SMSTemplateStatus.Disabled: return "<font color='#aaaaaa'>停用</font>";
                default: return value.ToString();
            }
        }
    }
}
