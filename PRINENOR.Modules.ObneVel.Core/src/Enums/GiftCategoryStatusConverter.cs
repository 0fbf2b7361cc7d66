/*
 * Translates a GiftCategoryStatus value given as text into the Chinese enabled or disabled label.
 * Through the two-argument overload, it returns that label inside a coloured HTML font element for
 * display in a page.
 */
namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    using System;

    /// <summary>
    /// Value to Text
    /// </summary>
    public class GiftCategoryStatusConverter
    {
        /// <summary>
        /// Value To Text
        /// </summary>
        public static string Convert_Value_ToText(string value)
        {
            // Parse is case-insensitive and also takes the member's number. A null, empty or
            // unknown name throws instead of reaching default.
            GiftCategoryStatus giftCategoryStatus = (GiftCategoryStatus)Enum.Parse(typeof(GiftCategoryStatus), value.ToString(), true);
            switch (giftCategoryStatus)
            {
                case GiftCategoryStatus.Enabled:
                    return "正常";

                case GiftCategoryStatus.Disabled:
                    return "停用";

                // Returns the raw input for numbers with no matching member.
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// Value To Text
        /// </summary>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            GiftCategoryStatus giftCategoryStatus = (GiftCategoryStatus)Enum.Parse(typeof(GiftCategoryStatus), value.ToString(), true);
            switch (giftCategoryStatus)
            {
                case GiftCategoryStatus.Enabled:
                    return "<font color='green'>正常</font>";

                case GiftCategoryStatus.Disabled:
                    return "<font color='#aaaaaa'>停用</font>";

                default:
                    return value.ToString();
            }
        }
    }
}
