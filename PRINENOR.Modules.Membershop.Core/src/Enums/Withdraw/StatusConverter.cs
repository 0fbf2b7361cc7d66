/*
 * Converts a withdrawal request status, stored as text, to pending, approved or refused. The label
 * is returned plain or as font markup colored black, green or red.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums.Withdraw
{
    /// <summary>
    /// Status转换器
    /// </summary>
    public class StatusConverter
    {
        /// <summary>
        /// 将值转换为文本
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor">是否显示颜色</param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            // Parsing ignores case and accepts numbers. Null input, or a name that is not a member
            // of Status, makes the call throw.
            Status enumStatus = (Status)System.Enum.Parse(typeof(Status), value.ToString(), true);

            if (showColor)
            {
                switch (enumStatus)
                {
                    case Status.NewRequest: return "<font color='#000000'>待审核</font>";
                    case Status.Approved: return "<font color='green'>已通过</font>";
                    case Status.Refused: return "<font color='#FF0000'>被拒绝</font>";
                    // A numeric value with no matching member is returned as passed in.
                    default: return value.ToString();
                }
            }
            else
            {
                // The plain labels match the colored branch word for word, so callers can switch
                // modes without any change in wording.
                switch (enumStatus)
                {
                    case Status.NewRequest: return "待审核";
                    case Status.Approved: return "已通过";
                    case Status.Refused: return "被拒绝";
                    default: return value.ToString();
                }
            }
        }
    }
}
