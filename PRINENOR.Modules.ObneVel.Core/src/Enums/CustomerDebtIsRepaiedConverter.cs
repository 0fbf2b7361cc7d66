/*
 * Renders a customer debt settlement flag as text by parsing it into CustomerDebtIsRepaied and
 * picking the Chinese unsettled or settled label. The second overload returns the same labels
 * inside HTML font tags, black for No and green for Yes, for pages that render markup.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    public class CustomerDebtIsRepaiedConverter
    {
        public static string Convert_Value_ToText(string value)
        {
            // Null or empty input returns before parsing, so a blank value shows blank instead of
            // throwing.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            CustomerDebtIsRepaied state = (CustomerDebtIsRepaied)Enum.Parse(typeof(CustomerDebtIsRepaied), value.ToString(), true);
            switch (state)
            {
                case CustomerDebtIsRepaied.No:
                    return "未结";

                case CustomerDebtIsRepaied.Yes:
                    return "已结";
            }

            // Names in any letter case map to labels; numeric text that names no member is echoed
            // back.
            return value.ToString();
        }

        public static string Convert_Value_ToText(string value, bool showColor)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            CustomerDebtIsRepaied state = (CustomerDebtIsRepaied)Enum.Parse(typeof(CustomerDebtIsRepaied), value.ToString(), true);
            switch (state)
            {
                case CustomerDebtIsRepaied.No:
                    return "<font color='#000000'>未结</font>";

                case CustomerDebtIsRepaied.Yes:
                    return "<font color='green'>已结</font>";
            }

            return value.ToString();
        }
    }
}
