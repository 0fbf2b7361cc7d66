/*
 * Converts a stored stock-management setting to display text by parsing it into the
 * ChargeItemStockManage enum. One overload returns plain Chinese labels, and the other wraps them
 * in HTML font tags, grey for No and black for Yes.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    public class ChargeItemStockManageConverter
    {
        public static string Convert_Value_ToText(string value)
        {
            // There is no empty check, so null makes Enum.Parse throw ArgumentNullException and ""
            // makes it throw ArgumentException.
            ChargeItemStockManage state = (ChargeItemStockManage)Enum.Parse(typeof(ChargeItemStockManage), value.ToString(), true);
            switch (state)
            {
                case ChargeItemStockManage.No:
                    return "不启用";

                case ChargeItemStockManage.Yes:
                    return "启用";
            }

            // A numeric string that parses but names no member is returned as given.
            return value.ToString();
        }

        public static string Convert_Value_ToText(string value, bool showColor)
        {
            ChargeItemStockManage state = (ChargeItemStockManage)Enum.Parse(typeof(ChargeItemStockManage), value.ToString(), true);
            switch (state)
            {
                case ChargeItemStockManage.No:
                    return "<font color='#aaaaaa'>不启用</font>";

                case ChargeItemStockManage.Yes:
                    return "<font color='#000000'>启用</font>";
            }

            return value.ToString();
        }
    }
}
