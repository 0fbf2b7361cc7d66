namespace PRINENOR.Modules.Membershop.Core.Enums
{
    /// <summary>
    /// Starts at 1; an unset 0 is neither settled nor unsettled.
    /// </summary>
    public enum OperatorSettleAccountFlag
    {
        /// <summary>
        /// 未结算
        /// </summary>
        NotSettleAccount = 1,

        /// <summary>
        /// 已结算
        /// </summary>
        SettleAccounted = 2

    }
}
