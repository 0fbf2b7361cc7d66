/*
 * Converts the status of an SMS phone-book contact category into the Chinese normal or disabled
 * label after parsing it into SMSTelBookContactCategoryStatus; the second overload wraps the label
 * in HTML, green for Enabled and grey for Disabled.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    public class SMSTelBookContactCategoryStatusConverter
    {
        public static string Convert_Value_ToText(string value)
        {
            // Parsing runs with no blank check, so null or empty input throws instead of
            // returning.
            SMSTelBookContactCategoryStatus state = (SMSTelBookContactCategoryStatus)Enum.Parse(typeof(SMSTelBookContactCategoryStatus), value.ToString(), true);
            switch (state)
            {
                case SMSTelBookContactCategoryStatus.Enabled:
                    return "正常";

                case SMSTelBookContactCategoryStatus.Disabled:
                    return "停用";
            }

            return value.ToString();
        }

        public static string Convert_Value_ToText(string value, bool showColor)
        {
            SMSTelBookContactCategoryStatus state = (SMSTelBookContactCategoryStatus)Enum.Parse(typeof(SMSTelBookContactCategoryStatus), value.ToString(), true);
            switch (state)
            {
                case SMSTelBookContactCategoryStatus.Enabled:
                    return "<font color='green'>正常</font>";

                case SMSTelBookContactCategoryStatus.Disabled:
                    return "<font color='#aaaaaa'>停用</font>";
            }

            // Numeric text outside the enum's members reaches this point and is returned without
            // markup.
            return value.ToString();
        }
    }
}
