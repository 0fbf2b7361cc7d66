/*
 * Gives a stocktaking bill status its display label for four stages: not started, in progress,
 * finished and cancelled. With showColor, the label sits in a span whose color follows the stage:
 * black, orange, green, then grey.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums.StockManage
{
    /// <summary>
    /// StocktakingBillStatus转换器
    /// </summary>
    public class StocktakingBillStatusConverter
    {
        /// <summary>
        /// 将值转换为文本
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor">是否显示颜色</param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            // Null or empty status text is returned unchanged rather than parsed.
            if (string.IsNullOrEmpty(value)) return value;

            // Name matching ignores case. Numeric text parses even when it names no member, and
            // such values fall to the default branch.
            StocktakingBillStatus enumStocktakingBillStatus = (StocktakingBillStatus)System.Enum.Parse(typeof(StocktakingBillStatus), value.ToString(), true);

            if (showColor)
            {
                switch (enumStocktakingBillStatus)
                {
                    case StocktakingBillStatus.NotBegin: return "<span style='color:#000000'>未开始</span>";
                    case StocktakingBillStatus.Taking: return "<span style='color:orange'>盘点中</span>";
                    case StocktakingBillStatus.Finished: return "<span style='color:green'>盘点完成</span>";
                    case StocktakingBillStatus.Canceled: return "<span style='color:#aaaaaa'>盘点取消</span>";
                    // The default branch returns the caller's text, so a value with no label still
                    // displays something.
                    default: return value.ToString();
                }
            }
            else
            {
                // The plain labels match the colored ones word for word, so the two modes read the
                // same apart from markup.
                switch (enumStocktakingBillStatus)
                {
                    case StocktakingBillStatus.NotBegin: return "未开始";
                    case StocktakingBillStatus.Taking: return "盘点中";
                    case StocktakingBillStatus.Finished: return "盘点完成";
                    case StocktakingBillStatus.Canceled: return "盘点取消";
                    default: return value.ToString();
                }
            }
        }
    }
}
