namespace PRINENOR.BizComponents.CommonEntities.Enums
{
    /// <summary>
    /// 软件类型： 单店/连锁
    /// </summary>
    public class SoftType
    {
        /// <summary>
        /// 单店版
        /// </summary>
        public const string SingleShop = "1";
        /// <summary>
        /// 连锁版
        /// </summary>
        public const string MultiShop = "2";


        /// <summary>
        /// 软件类型编码 转换为 相应的类型名称
        /// </summary>
        /// <param name="softType"></param>
        /// <returns></returns>
        public static string GetSoftTypeName(string softType)
        {
            // This is an exact string match on the codes "1" and "2".
            switch (softType)
            {
                case SoftType.SingleShop:
                    return "单店版";
                case SoftType.MultiShop :
                    return "连锁版";
                default:
                    // Unknown codes, and null as well, return an empty string instead of the
                    // input, unlike the enum converters.
                    return "";
            }
        }
    }



    /// <summary>
    /// 软件级别: 免费版/普及版/标准版/企业版/旗舰版/特别版
    /// </summary>
    public class SoftLevel
    {
        /// <summary>
        /// 免费版
        /// </summary>
        public const string Free = "1";
        /// <summary>
        /// 普及版
        /// </summary>
        public const string Basic = "2";
        /// <summary>
        /// 标准版
        /// </summary>
        public const string Standard = "3";
        /// <summary>
        /// 企业版
        /// </summary>
        public const string Enterprise = "4";
        /// <summary>
        /// 旗舰版
        /// </summary>
        public const string Ultimate = "5";
        /// <summary>
        /// 特别版
        /// </summary>
        public const string Special = "99";


        /// <summary>
        /// 软件级别编码 转换为 相应的级别名称
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public static string GetSoftLevelName(string level)
        {
            // This is an exact string match. Special is "99", so it stays apart from the 1–5
            // sequence.
            switch (level)
            {
                case SoftLevel.Free:
                    return "免费版";
                case SoftLevel.Basic:
                    return "普及版";
                case SoftLevel.Standard:
                    return "标准版";
                case SoftLevel.Enterprise:
                    return "企业版";
                case SoftLevel.Ultimate:
                    return "旗舰版";
                case SoftLevel.Special:
                    return "特别版";
                default:
                    // Unknown codes, and null as well, return an empty string.
                    return "";
            }
        }
    }

}
