/*
 * Declares two MemberLevel enums with fixed values: Status (1 enabled, 2 disabled) and IsDefault
 * (0 no, 1 yes). MemberLevelConverter's nested converters turn those values, given as strings,
 * into Chinese text. Each converter has only a plain overload and no null guard.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    /// <summary>
    /// 会员等级业务状态
    /// </summary>
    public class MemberLevel
    {
        /// <summary>
        /// 启用/停用标记
        /// 1:启用；2:停用
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// 启用
            /// </summary>
            Enabled = 1,
            /// <summary>
            /// 停用
            /// </summary>
            Disabled = 2
        }

        /// <summary>
        /// 是否默认等级：0非默认；1默认
        /// </summary>
        public enum IsDefault
        {
            /// <summary>
            /// 非默认
            /// </summary>
            No = 0,
            /// <summary>
            /// 默认
            /// </summary>
            Yes = 1
        }
    }

    /// <summary>
    /// Holds one nested converter per MemberLevel enum. Each one parses its input
    /// case-insensitively and switches on the result.
    /// </summary>
    public class MemberLevelConverter
    {
        /// <summary>
        /// 【启用/停用标记】 枚举转换器
        /// </summary> 
        public class StatusConverter
        {
            /// <summary>
            /// 枚举值 -> 显示文本
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            public static string Convert_Value_ToText(string value)
            {
                // "1" parses to Enabled and returns "启用", and "2" parses to Disabled and returns
                // "停用". "3" parses to an undefined value and is returned as "3", while null or ""
                // throws.
                MemberLevel.Status tp = (MemberLevel.Status)Enum.Parse(typeof(MemberLevel.Status), value.ToString(), true);
                switch (tp)
                {
                    case MemberLevel.Status.Enabled:
                        return "启用";
                    case MemberLevel.Status.Disabled:
                        return "停用";
                    default:
                        return value.ToString();
                }
            }
        }

        /// <summary>
        /// 【是否默认等级：0非默认；1默认】 枚举转换器
        /// </summary>  
        public class IsDefaultConverter
        {
            /// <summary>
            /// 枚举值 -> 显示文本
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            public static string Convert_Value_ToText(string value)
            {
                // "0" gives "否" and "1" gives "是". "yes" also works since case is ignored, and any
                // other number falls to the default unchanged.
                MemberLevel.IsDefault tp = (MemberLevel.IsDefault)Enum.Parse(typeof(MemberLevel.IsDefault), value.ToString(), true);
                switch (tp)
                {
                    case MemberLevel.IsDefault.No:
                        return "否";
                    case MemberLevel.IsDefault.Yes:
                        return "是";
                    default:
                        return value.ToString();
                }
            }
        }
    }

}
