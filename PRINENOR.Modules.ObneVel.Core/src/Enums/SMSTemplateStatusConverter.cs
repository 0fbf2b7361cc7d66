/*
 * Converts an SMSTemplateStatus string into "正常" or "停用", as plain text or as HTML font markup.
 * The Enabled member is shown as "正常" rather than "启用".
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    /// <summary>
    /// 短信模板状态 枚举转换器
    /// </summary>
    public class SMSTemplateStatusConverter
    {
        /// <summary>
        /// 状态 -> 显示文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // Case is ignored, so "disabled" maps to "停用". Null throws in ToString, empty or
            // unknown names throw ArgumentException, and a number that names no member returns
            // unchanged.
            SMSTemplateStatus tps = (SMSTemplateStatus)Enum.Parse(typeof(SMSTemplateStatus), value.ToString(), true);
            switch (tps)
            {
                case SMSTemplateStatus.Enabled:
                    return "正常";
                case SMSTemplateStatus.Disabled:
                    return "停用";
                default:
                    return value.ToString();
            }
        }


        /// <summary>
        /// 枚举值 -> 显示文本
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            // Enabled is green and Disabled light grey. The default path returns the plain input.
            SMSTemplateStatus tps = (SMSTemplateStatus)Enum.Parse(typeof(SMSTemplateStatus), value.ToString(), true);
            switch (tps)
            {
                case SMSTemplateStatus.Enabled:
                    return "<font color='green'>正常</font>";
                case SMSTemplateStatus.Disabled:
                    return "<font color='#aaaaaa'>停用</font>";
                default:
                    return value.ToString();
            }
        }
    }
}
