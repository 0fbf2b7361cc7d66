/*
 * Turns a stored ChargeItemCategoryStatus value, given as a member name or its number in text,
 * into the Chinese label shown to users. The second overload returns the same label wrapped in an
 * HTML font element with a per-status colour. Both overloads parse their own input and share no
 * state.
 */
namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    using System;

    /// <summary>
    /// Value to Text
    /// </summary>
    public class ChargeItemCategoryStatusConverter
    {
        /// <summary>
        /// Value To Text
        /// </summary>
        public static string Convert_Value_ToText(string value)
        {
            // Enum.Parse ignores case, so "enabled" and "ENABLED" both reach the Enabled branch. A
            // null value throws at ToString before parsing, and an empty string or unknown name
            // throws ArgumentException.
            ChargeItemCategoryStatus chargeItemCategoryStatus = (ChargeItemCategoryStatus)Enum.Parse(typeof(ChargeItemCategoryStatus), value.ToString(), true);
            switch (chargeItemCategoryStatus)
            {
                case ChargeItemCategoryStatus.Enabled:
                    return "正常";

                case ChargeItemCategoryStatus.Disabled:
                    return "停用";

                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// Value To Text
        /// </summary>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            ChargeItemCategoryStatus chargeItemCategoryStatus = (ChargeItemCategoryStatus)Enum.Parse(typeof(ChargeItemCategoryStatus), value.ToString(), true);
            switch (chargeItemCategoryStatus)
            {
                case ChargeItemCategoryStatus.Enabled:
                    return "<font color='green'>正常</font>";

                case ChargeItemCategoryStatus.Disabled:
                    return "<font color='#aaaaaa'>停用</font>";

                default:
                    return value.ToString();
            }
        }
    }
}
