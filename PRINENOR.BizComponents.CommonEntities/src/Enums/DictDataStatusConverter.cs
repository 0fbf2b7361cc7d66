/*
 * Turns a stored dictionary-status string, given as a name or a number, into display text.
 */
using System;

namespace PRINENOR.BizComponents.CommonEntities.Enums
{
    /// <summary>
    /// 字典数据状态的显示文字
    /// </summary>
    public class DictDataStatusConverter
    {
        public static string Convert_Value_ToText(string value)
        {
            // Enum.Parse throws on null or unknown names. Numeric strings such as "5" parse even
            // though no member is defined for them.
            DictDataStatus state = (DictDataStatus)Enum.Parse(typeof(DictDataStatus), value, true);
            switch (state)
            {
                case DictDataStatus.Enabled:
                    return "正常";

                case DictDataStatus.Disabled:
                    return "停用";
            }

            // Parsed values other than 1 and 2 fall through to here and are returned as given.
            return value;
        }
    }
}
