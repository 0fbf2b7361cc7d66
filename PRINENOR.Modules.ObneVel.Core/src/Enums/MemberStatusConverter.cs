/*
 * Turns a MemberStatus value held as text into the Chinese label for a normal or a reported-lost
 * member. In the two-argument form, it returns that label inside a coloured HTML font element.
 */
namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    using System;

    /// <summary>
    /// Value to Text
    /// </summary>
    public class MemberStatusConverter
    {
        /// <summary>
        /// Value To Text
        /// </summary>
        public static string Convert_Value_ToText(string value)
        {
            // Parsing ignores case and throws on null, empty or unknown names. A number matching
            // no member reaches default and is echoed back.
            MemberStatus memberStatus = (MemberStatus)Enum.Parse(typeof(MemberStatus), value.ToString(), true);
            switch (memberStatus)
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
        /// Value To Text
        /// </summary>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            MemberStatus memberStatus = (MemberStatus)Enum.Parse(typeof(MemberStatus), value.ToString(), true);
            switch (memberStatus)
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
