/*
 * Gives the Chinese service or product label for a ChargeItemType value passed as text. The
 * two-argument overload wraps the label in an HTML font element coloured by type. Neither overload
 * keeps state, and each parses the input afresh.
 */
namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    using System;

    /// <summary>
    /// Value to Text
    /// </summary>
    public class ChargeItemTypeConverter
    {
        /// <summary>
        /// Value To Text
        /// </summary>
        public static string Convert_Value_ToText(string value)
        {
            // Throws rather than returning text when the value is null, empty or not a member
            // name. Enum.Parse ignores case, so "product" works.
            ChargeItemType chargeItemType = (ChargeItemType)Enum.Parse(typeof(ChargeItemType), value.ToString(), true);
            switch (chargeItemType)
            {
                case ChargeItemType.ServiceItem:
                    return "服务";

                case ChargeItemType.Product:
                    return "商品";

                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// Value To Text
        /// </summary>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            ChargeItemType chargeItemType = (ChargeItemType)Enum.Parse(typeof(ChargeItemType), value.ToString(), true);
            switch (chargeItemType)
            {
                case ChargeItemType.ServiceItem:
                    return "<font color='green'>服务</font>";

                case ChargeItemType.Product:
                    return "<font color='orange'>商品</font>";

                default:
                    return value.ToString();
            }
        }
    }
}
