namespace PRINENOR.Modules.Membershop.Core.Enums.SMS
{
    /// <summary>
    /// 会员通信录中的短信发送状态
    /// </summary>
    public class SMSSendStatus
    {
        /// <summary>
        /// 已经发送
        /// </summary>
        public const string SUC = "1";

        /// <summary>
        /// 发送失败
        /// </summary>
        public const string FAIL = "2";

        /// <summary>
        /// 已进入队列(服务器端已接收了短信发送的请求)
        /// </summary>
        public const string INQUEUE = "3";

        /// <summary>
        /// 未知状态
        /// </summary>
        public const string UNKNOWN = "9";
    }
}
