namespace PRINENOR.Modules.Membershop.Core.Enums.SMS
{
    /// <summary>
    /// 短信发送原因
    /// </summary>
    public enum SMSSendReason
    {
        /// <summary>
        /// 活动通知
        /// </summary>
        ActivityNotify=1,

        /// <summary>
        /// 产品通知
        /// </summary>
        ProductCommand=2,

        /// <summary>
        /// 会员生日祝福
        /// </summary>
        BirthdayGreet=3,

        /// <summary>
        /// 节日问候
        /// </summary>
        FestivalGreet=4,

        /// <summary>
        /// 会员问候
        /// </summary>
        MemberGreet=5,


        /// <summary>
        /// 业务通知
        /// </summary>
        BizNotify=7,

        /// <summary>
        /// 服务到期提醒
        /// </summary>
        ServiceExpireNotify=8,

        /// <summary>
        /// 其它原因
        /// </summary>
        OtherReason=9

    }
}
