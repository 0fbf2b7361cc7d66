/*
 * Defines the enabled "1" and disabled "2" codes for a dictionary entry, and a nested class that
 * turns each code into display text, returning unmatched values unchanged.
 */
using System.Collections.Generic;

namespace PRINENOR.Modules.Portal.Core.Enums
{
    /// <summary>
    /// 字典数据的状态（1 正常 2 停用）
    /// </summary>
    public class DictDataStatus
    {
        public const string Enabled = "1";
        public const string Disabled = "2";

        public static List<string> GetList()
        {
            return new List<string> { Enabled, Disabled };
        }

        /// <summary>
        /// Because this class is nested, its switch can use Enabled and Disabled without qualifying
        /// them.
        /// </summary>
        public class Converter
        {
            public static string Convert_Value_ToText(string value)
            {
                switch (value)
                {
                    case Enabled:
                        return "正常";
                    case Disabled:
                        return "停用";
                }
                return value;
            }
        }
    }
}
