/*
 * Turns an operator type value into display text for log lists and exports. Any value that cannot
 * be parsed comes back unchanged.
 */
namespace PRINENOR.BizComponents.CommonEntities.Enums.BasicData
{
    /// <summary>
    /// 操作者类型的显示文本（日志列表、导出用）
    /// </summary>
    public class OperatorTypeConverter
    {
        /// <summary>
        /// 操作者类型的值（如 "1"）转为显示文本；未定义的值原样返回。
        /// </summary>
        public static string Convert_Value_ToText(string value)
        {
            // TryParse ignores case and accepts names or numbers, so "1" and "member" both work.
            // Null or unknown text fails here, and the input is returned as it came.
            if (!System.Enum.TryParse(value, true, out OperatorType vc)) return value;
            switch (vc)
            {
                case OperatorType.Member:
                    return "会员";
                case OperatorType.Shop:
                    return "店铺操作员";
                case OperatorType.Operator:
                    return "后台操作员";
                default:
                    // This case is reached by numbers that parse but have no text above, for
                    // example "9". They come back unchanged.
                    return value.ToString();
            }
        }
    }
}
