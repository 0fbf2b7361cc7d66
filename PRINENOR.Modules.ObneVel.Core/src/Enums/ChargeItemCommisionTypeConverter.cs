/*
 * Maps a ChargeItemCommisionType value, passed as text, to the Chinese label for its commission
 * mode. The two-argument overload gives each of the three modes its own font colour for HTML
 * display. Each call parses its own input, and nothing is kept between calls.
 */
namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    using System;

    /// <summary>
    /// Value to Text
    /// </summary>
    public class ChargeItemCommisionTypeConverter
    {
        /// <summary>
        /// Value To Text
        /// </summary>
        public static string Convert_Value_ToText(string value)
        {
            // A numeric string is accepted as well as a name: it maps to the member with that
            // value, and a number matching no member passes Enum.Parse but lands in default.
            ChargeItemCommisionType chargeItemCommisionType = (ChargeItemCommisionType)Enum.Parse(typeof(ChargeItemCommisionType), value.ToString(), true);
            switch (chargeItemCommisionType)
            {
                case ChargeItemCommisionType.None:
                    return "不计提";

                case ChargeItemCommisionType.ByRate:
                    return "按比例计提";

                case ChargeItemCommisionType.ByAmount:
                    return "按金额计提";

                // Returns the caller's text unchanged, so an undefined number is shown as its
                // digits.
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// Value To Text
        /// </summary>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            ChargeItemCommisionType chargeItemCommisionType = (ChargeItemCommisionType)Enum.Parse(typeof(ChargeItemCommisionType), value.ToString(), true);
            switch (chargeItemCommisionType)
            {
                case ChargeItemCommisionType.None:
                    return "<font color='black'>不计提</font>";

                case ChargeItemCommisionType.ByRate:
                    return "<font color='green'>按比例计提</font>";

                case ChargeItemCommisionType.ByAmount:
                    return "<font color='orange'>按金额计提</font>";

                default:
                    return value.ToString();
            }
        }
    }
}
