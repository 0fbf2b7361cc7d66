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
