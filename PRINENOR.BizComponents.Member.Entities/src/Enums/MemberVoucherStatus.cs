namespace PRINENOR.BizComponents.Member.Entities.Enums
{
    /// <summary>
    /// 储值卡状态
    /// </summary>
    public enum MemberVoucherStatus
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 1,
        /// <summary>
        /// 注销
        /// </summary>
        Canceld = 2
    }
}
