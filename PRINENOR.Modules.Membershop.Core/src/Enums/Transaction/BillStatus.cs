namespace PRINENOR.Modules.Membershop.Core.Enums.Transaction
{
    /// <summary>
    /// Unlike the stock BillStatus, 2 here means canceled, not checked.
    /// </summary>
    public enum BillStatus
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal=1,

        /// <summary>
        /// 取消
        /// </summary>
        Canceled=2
    }
}
