/*
 * Renders a bill type, stored as text, as the label for a normal bill or a CXBill. The
 * one-argument overload returns plain text and the two-argument overload returns the label inside
 * a colored font tag.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums.Transaction
{
    /// <summary>
    /// BillType转换器
    /// </summary>
    public class BillTypeConverter
    {
        /// <summary>
        /// 将值转换为文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // Parses a name or number, ignoring case. Null input or an unmatched name raises an
            // exception before the switch is reached.
            BillType enumBillType = (BillType)System.Enum.Parse(typeof(BillType), value.ToString(), true);

            switch (enumBillType)
            {
                case BillType.NormalBill: return "正常单";
                case BillType.CXBill: return "冲销单";
                // A number outside the named members is echoed back unchanged.
                default: return value.ToString();
            }
        }

        /// <summary>
        /// 将值转换为文本
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor">是否显示颜色</param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            BillType enumBillType = (BillType)System.Enum.Parse(typeof(BillType), value.ToString(), true);

            switch (enumBillType)
            {
                // In the markup, CXBill entries are greyed out and normal bills are green.
                case BillType.NormalBill: return "<font color='green'>正常单</font>";
                case BillType.CXBill: return "<font color='#aaaaaa'>冲销单</font>";
                default: return value.ToString();
            }
        }
    }
}
