/*
 * Maps an SMS send status code, one of the SMSSendStatus string constants, to a Chinese label.
 * Both overloads switch on the raw string with exact, case-sensitive matching and no parsing; the
 * second adds a color for each status.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums.SMS
{
    public class SMSSendStatusConverter
    {

        /// <summary>
        /// 会员通信录中的短信发送状态描述信息获取函数
        /// </summary>
        /// <param name="value">会员通信录中的短信发送状态对应的键值</param>
        /// <returns>会员通信录中的短信发送状态对应的描述信息</returns>
        public static string Convert_Value_ToText(string value)
        {
            // For example, "3" (INQUEUE) gives 待发送 and "9" gives 未知.
            switch (value)
            {
                case SMSSendStatus.SUC: return "成功";
                case SMSSendStatus.FAIL: return "失败";
                case SMSSendStatus.INQUEUE: return "待发送";
                case SMSSendStatus.UNKNOWN: return "未知";
                default:
                    // Unknown codes return unchanged. Null also falls through to here and then
                    // throws NullReferenceException at value.ToString().
                    return value.ToString();
            }
        }

        /// <summary>
        /// 会员通信录中的短信发送状态描述信息获取函数
        /// </summary>
        /// <param name="value">会员通信录中的短信发送状态对应的键值</param>
        /// <returns>会员通信录中的短信发送状态对应的描述信息</returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            switch (value)
            {
                // Success is green, failure red, queued orange and unknown black.
                case SMSSendStatus.SUC: return "<font color='green'>成功</font>";
                case SMSSendStatus.FAIL: return "<font color='red'>失败</font>";
                case SMSSendStatus.INQUEUE: return "<font color='orange'>待发送</font>";
                case SMSSendStatus.UNKNOWN: return "<font color='#000000'>未知</font>";
                default:
                    return value.ToString();
            }
        }

    }
}
