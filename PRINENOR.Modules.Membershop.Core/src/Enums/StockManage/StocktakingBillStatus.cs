namespace PRINENOR.Modules.Membershop.Core.Enums.StockManage
{
    /// <summary>
    /// Values run 1 to 4; an unset field holds 0, which names no state.
    /// </summary>
    public enum StocktakingBillStatus
    {
        /// <summary>
        /// 未开始
        /// </summary>
        NotBegin = 1,

        /// <summary>
        /// 盘点中
        /// </summary>
        Taking = 2,

        /// <summary>
        /// 已完成
        /// </summary>
        Finished = 3,

        /// <summary>
        /// 已取消
        /// </summary>
        Canceled = 4

    }
}
