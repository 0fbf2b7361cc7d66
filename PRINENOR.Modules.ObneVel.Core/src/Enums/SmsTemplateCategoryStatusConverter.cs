/*
 * Converts an SMSTemplateCategoryStatus string into "正常" or "停用", as plain text or as HTML font
 * markup. Enabled displays as "正常", not "启用". Both overloads parse the value first and then switch
 * on the member.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    /// <summary>
    /// 短信模板分类状态 枚举转换器
    /// </summary>
    public class SMSTemplateCategoryStatusConverter
    {
        /// <summary>
        /// 状态 -> 显示文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // Parsing ignores case and accepts numbers, so "enabled" yields "正常". Null throws in
            // ToString, and an empty or unknown name throws ArgumentException.
            SMSTemplateCategoryStatus tps = (SMSTemplateCategoryStatus)Enum.Parse(typeof(SMSTemplateCategoryStatus), value.ToString(), true);
            switch (tps)
            {
                case SMSTemplateCategoryStatus.Enabled:
                    return "正常";
                case SMSTemplateCategoryStatus.Disabled:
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
            // Enabled is tagged green and Disabled light grey. An undefined number is returned
            // unchanged, without markup.
            SMSTemplateCategoryStatus tps = (SMSTemplateCategoryStatus)Enum.Parse(typeof(SMSTemplateCategoryStatus), value.ToString(), true);
            switch (tps)
            {
                case SMSTemplateCategoryStatus.Enabled:
                    return "<font color='green'>正常</font>";
                case SMSTemplateCategoryStatus.Disabled:
                    return "<font color='#aaaaaa'>停用</font>";
                default:
                    return value.ToString();
            }
        }
    }
}
