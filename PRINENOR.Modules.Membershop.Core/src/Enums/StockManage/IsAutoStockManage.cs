namespace PRINENOR.Modules.Membershop.Core.Enums.StockManage
{
    /// <summary>
    /// 是否自动库存管理（是否作为库存一部分）
    /// </summary>
    public enum IsAutoStockManage
    {
        /// <summary>
        /// 否
        /// </summary>
        No=0,

        /// <summary>
        /// 是
        /// </summary>
        Yes=1
    }
}
