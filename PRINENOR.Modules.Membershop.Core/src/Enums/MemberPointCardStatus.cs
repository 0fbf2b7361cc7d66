namespace PRINENOR.Modules.Membershop.Core.Enums
{
    /// <summary>
    /// Starts at 1; an unset 0 names neither normal nor canceled.
    /// </summary>
    public enum MemberPointCardStatus
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal=1,

        /// <summary>
        /// 作废
        /// </summary>
        Canceld=2

    }
}
