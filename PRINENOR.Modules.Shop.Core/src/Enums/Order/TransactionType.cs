/*
 * Turns a transaction type code into its label, with optional HTML colour: "2" is green and "1" is
 * orange. Other codes come back unchanged and uncoloured.
 */
namespace PRINENOR.Modules.Shop.Core.Enums.Order.Converter
{
    /// <summary>
    /// 交易类型（支付方式的 Transaction_Type、订单的 OrderTransaction_Type）：1-担保交易 2-实时交易
    /// </summary>
    public class TransactionTypeConverter
    {
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            string text;
            switch (value)
            {
                case "1": text = "担保交易"; break;
                case "2": text = "实时交易"; break;
                default: return value;
            }
            return showColor ? "<font color='" + (value == "2" ? "green" : "#ff6600") + "'>" + text + "</font>" : text;
        }
    }
}
