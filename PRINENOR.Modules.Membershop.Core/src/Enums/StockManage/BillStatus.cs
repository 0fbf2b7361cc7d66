namespace PRINENOR.Modules.Membershop.Core.Enums.StockManage
{
    /// <summary>
    /// Codes match the string Status of OutBillInfo: 1 new, 2 checked.
    /// </summary>
    public enum BillStatus
    {
        /// <summary>
        /// 新建
        /// </summary>
        NewBill=1,

        /// <summary>
        /// 已复核
        /// </summary>
        Checked=2
    }
}
