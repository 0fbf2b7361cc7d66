namespace PRINENOR.Modules.Membershop.Core.Enums.StockManage
{
    /// <summary>
    /// Starts at 1; an unset 0 is neither normal nor locked.
    /// </summary>
    public enum StockStatus
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal=1,

        /// <summary>
        /// 锁定
        /// </summary>
        Locked=2
    }
}
