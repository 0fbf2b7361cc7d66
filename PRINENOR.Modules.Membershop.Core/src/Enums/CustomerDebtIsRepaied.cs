namespace PRINENOR.Modules.Membershop.Core.Enums
{
    /// <summary>
    /// No is 0, so an unset field of this type reads as not settled.
    /// </summary>
    public enum CustomerDebtIsRepaied
    {
        /// <summary>
        /// 已结清
        /// </summary>
        Yes = 1,

        /// <summary>
        /// 未结清
        /// </summary>
        No = 0
    }
}
