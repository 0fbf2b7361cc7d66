/*
 * Gives the two dictionary-data status codes, their list, and a nested Converter that turns a code
 * into its Chinese label, returning unknown codes unchanged.
 */
using System.Collections.Generic;

namespace PRINENOR.Modules.Shop.Core.Enums
{
    /// <summary>
    /// 商城字典数据的状态：1-启用 0-停用
    /// </summary>
    public class DictDataStatus
    {
        public const string Enabled = "1";
        public const string Disabled = "0";

        public static List<string> GetList()
        {
            return new List<string> { Enabled, Disabled };
        }

        /// <summary>
        /// Nested inside DictDataStatus, so it reaches Enabled and Disabled without qualification.
        /// </summary>
        public class Converter
        {
            public static string Convert_Value_ToText(string value)
            {
                switch (value)
                {
                    case Enabled: return "启用";
                    case Disabled: return "停用";
                    default: return value;
                }
            }
        }
    }
}
