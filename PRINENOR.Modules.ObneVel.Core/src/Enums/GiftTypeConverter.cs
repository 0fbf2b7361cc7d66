/*
 * Labels a GiftType value, received as text, as service or product in Chinese. The two-argument
 * overload puts the label in an HTML font element whose colour differs by type.
 */
namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    using System;

    /// <summary>
    /// Value to Text
    /// </summary>
    public class GiftTypeConverter
    {
        /// <summary>
        /// Value To Text
        /// </summary>
        public static string Convert_Value_ToText(string value)
        {
            // Names match without regard to case, and a number string selects the member with that
            // value.
            GiftType giftType = (GiftType)Enum.Parse(typeof(GiftType), value.ToString(), true);
            switch (giftType)
            {
                case GiftType.ServiceItem:
                    return "服务";

                case GiftType.Product:
                    return "商品";

                // A parsed number outside the members is returned exactly as passed.
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// Value To Text
        /// </summary>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            GiftType giftType = (GiftType)Enum.Parse(typeof(GiftType), value.ToString(), true);
            switch (giftType)
            {
                case GiftType.ServiceItem:
                    return "<font color='green'>服务</font>";

                case GiftType.Product:
                    return "<font color='orange'>商品</font>";

                default:
                    return value.ToString();
            }
        }
    }
}
