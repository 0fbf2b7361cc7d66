/*
 * Renders a ChargeItemSaleSupport value from text as the Chinese supported or not-supported label.
 * The two-argument overload returns that label inside a coloured HTML font element for display.
 */
namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    using System;

    /// <summary>
    /// Value to Text
    /// </summary>
    public class ChargeItemSaleSupportConverter
    {
        /// <summary>
        /// Value To Text
        /// </summary>
        public static string Convert_Value_ToText(string value)
        {
            // Parsing ignores case. A null value fails on ToString before Enum.Parse runs, while
            // an empty string or a name that is not a member throws ArgumentException.
            ChargeItemSaleSupport chargeItemSaleSupport = (ChargeItemSaleSupport)Enum.Parse(typeof(ChargeItemSaleSupport), value.ToString(), true);
            switch (chargeItemSaleSupport)
            {
                case ChargeItemSaleSupport.Support:
                    return "支持";

                case ChargeItemSaleSupport.NotSupport:
                    return "不支持";

                // Only reached for parsed values outside the two members, and the input text is
                // echoed back.
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// Value To Text
        /// </summary>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            ChargeItemSaleSupport chargeItemSaleSupport = (ChargeItemSaleSupport)Enum.Parse(typeof(ChargeItemSaleSupport), value.ToString(), true);
            switch (chargeItemSaleSupport)
            {
                case ChargeItemSaleSupport.Support:
                    return "<font color='green'>支持</font>";

                case ChargeItemSaleSupport.NotSupport:
                    return "<font color='#dddddd'>不支持</font>";

                default:
                    return value.ToString();
            }
        }
    }
}
