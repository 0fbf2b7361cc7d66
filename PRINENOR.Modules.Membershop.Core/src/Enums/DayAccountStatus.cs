namespace PRINENOR.Modules.Membershop.Core.Enums
{
    /// <summary>
    /// Starts at 1; an unset 0 is neither normal nor canceled.
    /// </summary>
    public enum DayAccountStatus
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal=1,

        /// <summary>
        /// 作废
        /// </summary>
        Canceled=2
    }
}
