/*
 * Turns an EmployeeStatus string into "在职" or "离职", as plain text or inside HTML font tags. Both
 * overloads parse first and then switch on the member.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    /// <summary>
    /// 员工职位状态 枚举转换器
    /// </summary>
    public class EmployeeStatusConverter
    {
        /// <summary>
        /// 状态 -> 显示文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // Matching ignores case and accepts numeric strings, so "dimission" gives "离职". Null
            // input fails in ToString, and empty or unknown names make Enum.Parse throw
            // ArgumentException.
            EmployeeStatus tp = (EmployeeStatus)Enum.Parse(typeof(EmployeeStatus), value.ToString(), true);
            switch (tp)
            {
                case EmployeeStatus.OnTheJob:
                    return "在职";
                case EmployeeStatus.Dimission:
                    return "离职";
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
            // OnTheJob is green and Dimission light grey. A number that names no member is
            // returned as the raw string, without markup.
            EmployeeStatus st = (EmployeeStatus)Enum.Parse(typeof(EmployeeStatus), value.ToString(), true);
            switch (st)
            {
                case EmployeeStatus.OnTheJob:
                    return "<font color='green'>在职</font>";
                case EmployeeStatus.Dimission:
                    return "<font color='#aaaaaa'>离职</font>";
                default:
                    return value.ToString();
            }
        }
    }
}
