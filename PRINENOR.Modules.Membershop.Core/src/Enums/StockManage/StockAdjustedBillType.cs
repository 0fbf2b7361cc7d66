namespace PRINENOR.Modules.Membershop.Core.Enums.StockManage
{
    /// <summary>
    /// Starts at 1; an unset 0 names neither in-bill nor out-bill.
    /// </summary>
    public enum StockAdjustedBillType
    {
        /// <summary>
        /// 入库单
        /// </summary>
        InBill=1,


        /// <summary>
        /// 出库单
        /// </summary>
        OutBill=2
    }
}
