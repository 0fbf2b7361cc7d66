/*
 * Parses a gift auto stock-management setting into GiftAutoStockManage and returns the Chinese
 * enabled or not-enabled label; the overload with showColor returns the same text in an HTML font
 * tag, grey for No and black for Yes.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    public class GiftAutoStockManageConverter
    {
        public static string Convert_Value_ToText(string value)
        {
            // Parsing ignores case and has no null guard, so null or empty input throws before the
            // switch.
            GiftAutoStockManage state = (GiftAutoStockManage)Enum.Parse(typeof(GiftAutoStockManage), value.ToString(), true);
            switch (state)
            {
                case GiftAutoStockManage.No:
                    return "不启用";

                case GiftAutoStockManage.Yes:
                    return "启用";
            }

            // Only a numeric string outside the enum's members gets here, and it is returned as
            // given.
            return value.ToString();
        }

        public static string Convert_Value_ToText(string value, bool showColor)
        {
            GiftAutoStockManage state = (GiftAutoStockManage)Enum.Parse(typeof(GiftAutoStockManage), value.ToString(), true);
            switch (state)
            {
                case GiftAutoStockManage.No:
                    return "<font color='#aaaaaa'>不启用</font>";

                case GiftAutoStockManage.Yes:
                    return "<font color='#000000'>启用</font>";
            }

            return value.ToString();
        }
    }
}
