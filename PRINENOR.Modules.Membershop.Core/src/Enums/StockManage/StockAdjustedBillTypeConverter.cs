/*
 * Renders a stock adjusted bill type, stored as text, as the Chinese label for an inbound or
 * outbound bill. When showColor is set, the label is wrapped in a colored HTML span.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums.StockManage
{
    /// <summary>
    /// StockAdjustedBillType转换器
    /// </summary>
    public class StockAdjustedBillTypeConverter
    {
        /// <summary>
        /// 将值转换为文本
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor">是否显示颜色</param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            // Empty or null values return at once and are never parsed.
            if (string.IsNullOrEmpty(value)) return value;

            // Accepts member names in any case, or numeric text. A name that matches no member
            // makes Enum.Parse throw.
            StockAdjustedBillType enumStockAdjustedBillType = (StockAdjustedBillType)System.Enum.Parse(typeof(StockAdjustedBillType), value.ToString(), true);

            if (showColor)
            {
                switch (enumStockAdjustedBillType)
                {
                    // With color requested, inbound bills show green and outbound bills orange.
                    case StockAdjustedBillType.InBill: return "<span style='color:green'>入库单</span>";
                    case StockAdjustedBillType.OutBill: return "<span style='color:orange'>出库单</span>";
                    default: return value.ToString();
                }
            }
            else
            {
                switch (enumStockAdjustedBillType)
                {
                    case StockAdjustedBillType.InBill: return "入库单";
                    case StockAdjustedBillType.OutBill: return "出库单";
                    // A value that parses but is neither InBill nor OutBill comes back as the
                    // original text.
                    default: return value.ToString();
                }
            }
        }
    }
}
