/*
 * Turns an operator type string into the Chinese member or merchant label by parsing it into
 * OperatorType; the overload with showColor wraps either label in a black font tag.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums.GiftShop
{
    public class OperatorTypeConverter
    {
        public static string Convert_Value_ToText(string value)
        {
            // No blank check comes before parsing, so null or empty input throws.
            OperatorType state = (OperatorType)Enum.Parse(typeof(OperatorType), value.ToString(), true);
            switch (state)
            {
                case OperatorType.Member:
                    return "会员";

                case OperatorType.ShopOperator:
                    return "商家";
            }

            // Numeric text that names no member comes back unchanged.
            return value.ToString();
        }

        public static string Convert_Value_ToText(string value, bool showColor)
        {
            OperatorType state = (OperatorType)Enum.Parse(typeof(OperatorType), value.ToString(), true);
            switch (state)
            {
                case OperatorType.Member:
                    return "<font color='#000000'>会员</font>";

                case OperatorType.ShopOperator:
                    return "<font color='#000000'>商家</font>";
            }

            return value.ToString();
        }
    }
}
