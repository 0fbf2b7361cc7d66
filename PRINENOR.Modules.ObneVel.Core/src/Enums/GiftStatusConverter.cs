/*
 * Produces the Chinese label for a GiftStatus value supplied as text. A two-argument overload
 * returns the label wrapped in an HTML font element coloured by status.
 */
namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    using System;

    /// <summary>
    /// Value to Text
    /// </summary>
    public class GiftStatusConverter
    {
        /// <summary>
        /// Value To Text
        /// </summary>
        public static string Convert_Value_ToText(string value)
        {
            // Enum.Parse with ignoreCase true maps "enabled" to Enabled. A value that is null,
            // blank or names no member makes the call throw.
            GiftStatus giftStatus = (GiftStatus)Enum.Parse(typeof(GiftStatus), value.ToString(), true);
            switch (giftStatus)
            {
                case GiftStatus.Enabled:
                    return "正常";

                case GiftStatus.Disabled:
                    return "停用";

                // Undefined numbers come back as the same text.
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// Value To Text
        /// </summary>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            GiftStatus giftStatus = (GiftStatus)Enum.Parse(typeof(GiftStatus), value.ToString(), true);
            switch (giftStatus)
            {
                case GiftStatus.Enabled:
                    return "<font color='green'>正常</font>";

                case GiftStatus.Disabled:
                    return "<font color='#aaaaaa'>停用</font>";

                default:
                    return value.ToString();
            }
        }
    }
}
