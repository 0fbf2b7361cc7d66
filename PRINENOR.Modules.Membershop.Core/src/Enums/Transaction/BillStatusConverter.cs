/*
 * Turns a transaction bill status, stored as text, into the normal or reversed label. A second
 * overload returns the same label inside an HTML font tag colored by status.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums.Transaction
{
    /// <summary>
    /// BillStatus转换器
    /// </summary>
    public class BillStatusConverter
    {
        /// <summary>
        /// 将值转换为文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // value must be non-null, and matching ignores case. Text that is neither a member
            // name nor a number makes Enum.Parse throw.
            BillStatus enumBillStatus = (BillStatus)System.Enum.Parse(typeof(BillStatus), value.ToString(), true);

            switch (enumBillStatus)
            {
                case BillStatus.Normal: return "正常";
                case BillStatus.Canceled: return "已撤";
                // Numeric input that names no member falls through to here and is returned as
                // given.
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
            BillStatus enumBillStatus = (BillStatus)System.Enum.Parse(typeof(BillStatus), value.ToString(), true);

            switch (enumBillStatus)
            {
                // In the returned font markup, normal bills show green and canceled ones light
                // grey.
                case BillStatus.Normal: return "<font color='green'>正常</font>";
                case BillStatus.Canceled: return "<font color='#aaaaaa'>已撤</font>";
                default: return value.ToString();
            }
        }
    }
}
