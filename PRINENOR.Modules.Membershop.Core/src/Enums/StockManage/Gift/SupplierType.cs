namespace PRINENOR.Modules.Membershop.Core.Enums.StockManage.Gift
{
    /// <summary>
    /// Values jump from 1 to 9; codes 2 to 8 are unnamed.
    /// </summary>
    public enum SupplierType
    {
        /// <summary>
        /// 供应商
        /// </summary>
        Supplier = 1,

        /// <summary>
        /// 其它
        /// </summary>
        Other = 9
    }
}
