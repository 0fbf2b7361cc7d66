/*
 * Labels MemberStatus values through two overloads chosen by argument count: one returns plain
 * text, the other text wrapped in an HTML font tag.
 */
using System;

namespace PRINENOR.BizComponents.Member.Entities.Enums
{
    public class MemberStatusConverter
    {
        public static string Convert_Value_ToText(string value)
        {
            // Null input throws on value.ToString(); empty or unknown names throw from Enum.Parse.
            MemberStatus InstanceValue = (MemberStatus)Enum.Parse(typeof(MemberStatus), value.ToString(), true);
            switch (InstanceValue)
            {
                case MemberStatus.Normal:
                    return "正常";
                case MemberStatus.Freezed:
                    return "挂失";
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// Both values of showColor produce the font-tagged form, for example 正常 in a green tag; a
        /// plain label comes only from the one-argument overload.
        /// </summary>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            MemberStatus InstanceValue = (MemberStatus)Enum.Parse(typeof(MemberStatus), value.ToString(), true);
            switch (InstanceValue)
            {
                case MemberStatus.Normal:
                    return "<font color='green'>正常</font>";
                case MemberStatus.Freezed:
                    return "<font color='#aaaaaa'>挂失</font>";
                default:
                    return value.ToString();
            }
        }
    }
}
