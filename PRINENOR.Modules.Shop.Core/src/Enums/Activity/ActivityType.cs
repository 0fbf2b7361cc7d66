/*
 * Defines the promotion activity type codes and the activity enabled/disabled flag as string
 * constants. Each set has a GetList in fixed order and a converter to display text. The converters
 * switch on the constant values and return any unknown code unchanged, so a new code must be added
 * to the constants, GetList and the switch together.
 */
using System.Collections.Generic;

namespace PRINENOR.Modules.Shop.Core.Enums.Activity
{
    /// <summary>
    /// 促销活动类型（各自的编辑页为 promotion_activity_edit_{类型}.aspx）
    /// </summary>
    public class ActivityType
    {
        /// <summary>满额打折</summary>
        public const string MEDZ = "01";
        /// <summary>满额包邮</summary>
        public const string MEBY = "02";
        /// <summary>批发打折</summary>
        public const string PFDZ = "05";

        public static List<string> GetList()
        {
            return new List<string> { MEDZ, MEBY, PFDZ };
        }
    }
}

namespace PRINENOR.Modules.Shop.Core.Enums.Activity.Converter
{
    public class ActivityTypeConverter
    {
        public static string Convert_Value_ToText(string value)
        {
            switch (value)
            {
                case ActivityType.MEDZ: return "满额打折";
                case ActivityType.MEBY: return "满额包邮";
                case ActivityType.PFDZ: return "批发打折";
                default: return value;
            }
        }
    }
}

namespace PRINENOR.Modules.Shop.Core.Enums.Activity
{
    /// <summary>
    /// 活动状态（促销活动与限时抢购的 Activity_Status）：1-启用 0-停用
    /// </summary>
    public class ActivityStatus
    {
        public const string Enabled = "1";
        public const string Disabled = "0";

        public static List<string> GetList()
        {
            return new List<string> { Enabled, Disabled };
        }
    }
}

namespace PRINENOR.Modules.Shop.Core.Enums.Activity.Converter
{
    public class ActivityStatusConverter
    {
        /// <summary>
        /// With showColor, the text is wrapped in an HTML font tag for direct page output: green
        /// for enabled and grey for disabled. Unknown values are returned without a tag.
        /// </summary>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            switch (value)
            {
                case ActivityStatus.Enabled: return showColor ? "<font color='green'>启用</font>" : "启用";
                case ActivityStatus.Disabled: return showColor ? "<font color='#aaaaaa'>停用</font>" : "停用";
                default: return value;
            }
        }
    }
}
