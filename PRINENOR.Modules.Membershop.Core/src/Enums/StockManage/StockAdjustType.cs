namespace PRINENOR.Modules.Membershop.Core.Enums.StockManage
{
    /// <summary>
    /// Starts at 1; an unset 0 is neither automatic nor manual.
    /// </summary>
    public enum StockAdjustType
    {
        /// <summary>
        /// 自动
        /// </summary>
        Auto=1,


        /// <summary>
        /// 手工
        /// </summary>
        Manually=2
    }
}
