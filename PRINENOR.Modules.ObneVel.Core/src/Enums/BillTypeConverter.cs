/*
 * Maps a BillType value, passed as a string, to "正常单" or "冲销单", either as plain text or inside an
 * HTML font tag. Both overloads share the same parse step.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    /// <summary>
    /// 赠品单 票据类型 枚举转换器
    /// </summary>
    public class BillTypeConverter
    {
        /// <summary>
        /// 票据类型 -> 显示文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // Enum.Parse is case-insensitive here, so "cxbill" resolves to CXBill. A defined name
            // or number selects a label, while null, empty or unrecognised names throw before the
            // switch runs.
            BillType tp = (BillType)Enum.Parse(typeof(BillType), value.ToString(), true);
            switch (tp)
            {
                case BillType.NormalBill:
                    return "正常单";
                case BillType.CXBill:
                    return "冲销单";
                default:
                    return value.ToString();
            }
        }


        /// <summary>
        /// 枚举值 -> 显示文本
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            // NormalBill renders green and CXBill light grey. Any other parsed number skips both
            // cases and returns the caller's string unchanged.
            BillType tp = (BillType)Enum.Parse(typeof(BillType), value.ToString(), true);
            switch (tp)
            {
                case BillType.NormalBill:
                    return "<font color='green'>正常单</font>";
                case BillType.CXBill:
                    return "<font color='#aaaaaa'>冲销单</font>";
                default:
                    return value.ToString();
            }
        }
    }
}
