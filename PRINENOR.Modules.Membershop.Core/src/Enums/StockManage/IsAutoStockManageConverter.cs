/*
 * Maps a stored auto-stock-management flag to a Chinese label, enabled or not. It parses the text
 * case-insensitively into IsAutoStockManage and chooses plain or HTML font output from showColor.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums.StockManage
{
    /// <summary>
    /// 是否启用自动库存管理
    /// </summary>
    public class IsAutoStockManageConverter
    {
        /// <summary>
        /// 是否启用自动库存管理
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            // Unlike the other converters, null or empty input gives an empty string, so callers
            // never get null back.
            if (string.IsNullOrEmpty(value))  
            {
                return "";
            }
            // An unknown name or whitespace-only text still throws ArgumentException from
            // Enum.Parse.
            IsAutoStockManage vc = (IsAutoStockManage)(System.Enum.Parse(typeof(IsAutoStockManage), value.ToString(), true));
            if (showColor)
            {
                switch (vc)
                {
                    // With color on, disabled shows grey and enabled black.
                    case IsAutoStockManage.No:  
                        return "<font color='#aaaaaa'>不启用</font>";
                    case IsAutoStockManage.Yes: 
                        return "<font color='#000000'>启用</font>";
                    default:
                        return value.ToString();
                }
            }
            else
            {
                switch (vc)
                {
                    case IsAutoStockManage.No:  
                        return "不启用";
                    case IsAutoStockManage.Yes: 
                        return "启用";
                    // A number with no named member returns the input text, in either mode.
                    default:
                        return value.ToString();
                }
            }
        }
    }
}
