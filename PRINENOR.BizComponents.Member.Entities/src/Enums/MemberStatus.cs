namespace PRINENOR.BizComponents.Member.Entities.Enums
{
    /// <summary>
    /// Numbering starts at 1, so an uninitialized zero is not a defined member status.
    /// </summary>
    public enum MemberStatus
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 1,

        /// <summary>
        /// 冻结
        /// </summary>
        Freezed = 2
    }
}
