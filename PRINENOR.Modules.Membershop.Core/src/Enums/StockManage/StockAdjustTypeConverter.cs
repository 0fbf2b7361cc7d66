/*
 * Maps a stock adjustment type, stored as text, to the label for automatic or manual correction.
 * When showColor is set, the label is wrapped in an HTML span colored green or orange.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums.StockManage
{
    /// <summary>
    /// StockAdjustType转换器
    /// </summary>
    public class StockAdjustTypeConverter
    {
        /// <summary>
        /// 将值转换为文本
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor">是否显示颜色</param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            // Null or empty input is handed back unchanged, so blank values never reach
            // Enum.Parse, which would throw on them.
            if (string.IsNullOrEmpty(value)) return value;

            // Parsing ignores case. An unknown name throws, while a number that names no member
            // reaches the default branch and is returned unchanged.
            StockAdjustType enumStockAdjustType = (StockAdjustType)System.Enum.Parse(typeof(StockAdjustType), value.ToString(), true);

            // Both switches cover the same two members, so the two modes differ only in markup.
            if (showColor)
            {
                switch (enumStockAdjustType)
                {
                    case StockAdjustType.Auto: return "<span style='color:green'>自动校正</span>";
                    case StockAdjustType.Manually: return "<span style='color:orange'>手工校正</span>";
                    default: return value.ToString();
                }
            }
            else
            {
                switch (enumStockAdjustType)
                {
                    case StockAdjustType.Auto: return "自动校正";
                    case StockAdjustType.Manually: return "手工校正";
                    default: return value.ToString();
                }
            }
        }
    }
}
