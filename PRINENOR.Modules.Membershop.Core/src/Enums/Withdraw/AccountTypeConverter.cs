/*
 * Shows a withdrawal account type, stored as text, as its Chinese label for Bank, Zhifubao or
 * Cash. The label is returned plain or inside a font tag.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums.Withdraw
{
    /// <summary>
    /// AccountType转换器
    /// </summary>
    public class AccountTypeConverter
    {
        /// <summary>
        /// 将值转换为文本
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor">是否显示颜色</param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            // value must be a non-null member name or number, matched case-insensitively. Empty
            // text or an unknown name makes the call throw.
            AccountType enumAccountType = (AccountType)System.Enum.Parse(typeof(AccountType), value.ToString(), true);

            // The colored branch wraps all three labels in the same black font color, so the two
            // modes differ only by markup.
            if (showColor)
            {
                switch (enumAccountType)
                {
                    case AccountType.Bank: return "<font color='#000000'>银行</font>";
                    case AccountType.Zhifubao: return "<font color='#000000'>支付宝</font>";
                    case AccountType.Cash: return "<font color='#000000'>现金</font>";
                    // A number with no member returns the input text.
                    default: return value.ToString();
                }
            }
            else
            {
                switch (enumAccountType)
                {
                    case AccountType.Bank: return "银行";
                    case AccountType.Zhifubao: return "支付宝";
                    case AccountType.Cash: return "现金";
                    default: return value.ToString();
                }
            }
        }
    }
}
