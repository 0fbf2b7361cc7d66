/*
 * Labels a stocktaking result as unfinished, book matching stock, or book not matching stock. The
 * label is returned plain or as an HTML span colored black, green or red.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums.StockManage
{
    /// <summary>
    /// StocktakingResult转换器
    /// </summary>
    public class StocktakingResultConverter
    {
        /// <summary>
        /// 将值转换为文本
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor">是否显示颜色</param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            // Blank input is passed straight back before any parsing.
            if (string.IsNullOrEmpty(value)) return value;

            // Input is matched against the member names in any case, or as a number. For example,
            // "zhangshibufu" parses to Zhangshibufu and yields 账实不符.
            StocktakingResult enumStocktakingResult = (StocktakingResult)System.Enum.Parse(typeof(StocktakingResult), value.ToString(), true);

            if (showColor)
            {
                switch (enumStocktakingResult)
                {
                    case StocktakingResult.Pandianweiwancheng: return "<span style='color:#000000'>盘点未完成</span>";
                    case StocktakingResult.Zhangshixiangfu: return "<span style='color:green'>账实相符</span>";
                    // A mismatch is the only result shown in red.
                    case StocktakingResult.Zhangshibufu: return "<span style='color:red'>账实不符</span>";
                    default: return value.ToString();
                }
            }
            else
            {
                switch (enumStocktakingResult)
                {
                    case StocktakingResult.Pandianweiwancheng: return "盘点未完成";
                    case StocktakingResult.Zhangshixiangfu: return "账实相符";
                    case StocktakingResult.Zhangshibufu: return "账实不符";
                    // A numeric value with no member comes back as the input text.
                    default: return value.ToString();
                }
            }
        }
    }
}
