namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    /// <summary>
    /// 短信发送结果状态
    /// </summary>
    public class SMSSendStatus
    {
        /// <summary>
        /// 短信发生到SMS网关, 并发送成功
        /// </summary>
        public const string SUC = "1";
        
        /// <summary>
        /// 短信发生到SMS网关, 但发送失败
        /// </summary>
        public const string FAIL = "0";

        /// <summary>
        /// 短信还未发生到SMS网关, 暂时无法确定发送状态
        /// </summary>
        public const string UNKNOWN = "";
    }



    /// <summary>
    /// 短信发生结果状态 枚举转换器
    /// </summary>
    public class SMSSendStatusConverter
    {
        /// <summary>
        /// 枚举值 -> 显示文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // This compares the raw strings with no enum parse, so the match is exact and
            // case-sensitive. A null value matches no case and reaches the default branch, where
            // value.ToString() throws.
            switch (value)
            {
                case SMSSendStatus.SUC:
                    return "成功";
                case SMSSendStatus.FAIL:
                    return "失败";
                case SMSSendStatus.UNKNOWN:
                    return "等待发送";
                default:
                    // Any other code is returned unchanged.
                    return value.ToString();
            }
        }


        /// <summary>
        /// 枚举值 -> 显示文本
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            // showColor is not read. Matching here is the same as in the plain overload.
            switch(value)
            {
                case SMSSendStatus.SUC:
                    // Success is green, failure red and pending orange, giving one colour per send
                    // state.
                    return "<font color='green'>成功</font>";
                case SMSSendStatus.FAIL:
                    return "<font color='red'>失败</font>";
                case SMSSendStatus.UNKNOWN:
                    return "<font color='orange'>等待发送</font>";
                default:
                    // Unmatched codes are returned without markup.
                    return value.ToString();
            }
        }
    }
}
