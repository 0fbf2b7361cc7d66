namespace PRINENOR.BizComponents.Member.Entities.Enums
{
    /// <summary>
    /// Numbering starts at 1, so a default zero value is not a defined status.
    /// </summary>
    public enum MemberPointCardStatus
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
