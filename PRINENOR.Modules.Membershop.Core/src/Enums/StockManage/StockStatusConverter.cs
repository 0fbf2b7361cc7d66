/*
 * Converts a stock status, stored as text, to the idle or locked label. The label is returned
 * plain or inside an HTML span colored green or red.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums.StockManage
{
    /// <summary>
    /// StockStatus转换器
    /// </summary>
    public class StockStatusConverter
    {
        /// <summary>
        /// 将值转换为文本
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor">是否显示颜色</param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            // Blank input short-circuits here and is returned unchanged.
            if (string.IsNullOrEmpty(value)) return value;

            // Parsing ignores case, so "locked" matches Locked. A name that matches no member
            // throws.
            StockStatus enumStockStatus = (StockStatus)System.Enum.Parse(typeof(StockStatus), value.ToString(), true);

            if (showColor)
            {
                switch (enumStockStatus)
                {
                    case StockStatus.Normal: return "<span style='color:green'>空闲</span>";
                    case StockStatus.Locked: return "<span style='color:red'>锁定</span>";
                    default: return value.ToString();
                }
            }
            else
            {
                switch (enumStockStatus)
                {
                    case StockStatus.Normal: return "空闲";
                    case StockStatus.Locked: return "锁定";
                    // Anything other than Normal or Locked, such as a number with no member, is
                    // echoed back as given.
                    default: return value.ToString();
                }
            }
        }
    }
}
