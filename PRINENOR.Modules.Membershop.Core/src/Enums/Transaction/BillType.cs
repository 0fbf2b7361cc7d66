namespace PRINENOR.Modules.Membershop.Core.Enums.Transaction
{
    /// <summary>
    /// Starts at 1; an unset 0 names neither bill type.
    /// </summary>
    public enum BillType
    {
        /// <summary>
        /// 普通交易
        /// </summary>
        NormalBill=1,

        /// <summary>
        /// 促销单
        /// </summary>
        CXBill=2
    }
}
