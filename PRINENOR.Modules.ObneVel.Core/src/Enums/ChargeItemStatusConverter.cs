/*
 * Converts a ChargeItemStatus value held as text into its Chinese enabled or disabled label, and
 * in the two-argument form into that label inside a coloured HTML font element. Its labels and
 * colours match the category status converter, so keep both in step when either changes.
 */
namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    using System;

    /// <summary>
    /// Value to Text
    /// </summary>
    public class ChargeItemStatusConverter
    {
        /// <summary>
        /// Value To Text
        /// </summary>
        public static string Convert_Value_ToText(string value)
        {
            // The parse is case-insensitive, so "Disabled", "disabled" or the member's number all
            // select the Disabled branch.
            ChargeItemStatus chargeItemStatus = (ChargeItemStatus)Enum.Parse(typeof(ChargeItemStatus), value.ToString(), true);
            switch (chargeItemStatus)
            {
                case ChargeItemStatus.Enabled:
                    return "正常";

                case ChargeItemStatus.Disabled:
                    return "停用";

                // Echoes the input for a number that names no member.
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// Value To Text
        /// </summary>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            ChargeItemStatus chargeItemStatus = (ChargeItemStatus)Enum.Parse(typeof(ChargeItemStatus), value.ToString(), true);
            switch (chargeItemStatus)
            {
                case ChargeItemStatus.Enabled:
                    return "<font color='green'>正常</font>";

                case ChargeItemStatus.Disabled:
                    return "<font color='#aaaaaa'>停用</font>";

                default:
                    return value.ToString();
            }
        }
    }
}
