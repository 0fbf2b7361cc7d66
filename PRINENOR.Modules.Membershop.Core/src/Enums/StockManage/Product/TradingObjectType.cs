namespace PRINENOR.Modules.Membershop.Core.Enums.StockManage.Product
{
    /// <summary>
    /// Same names and numbers as the Gift copy. 8 is unnamed.
    /// </summary>
    public enum TradingObjectType
    {
        /// <summary>
        /// 供应商
        /// </summary>
        Supplier = 1,

        /// <summary>
        /// 门店
        /// </summary>
        Membershop = 2,

        /// <summary>
        /// 总部
        /// </summary>
        Zongbu = 3,

        /// <summary>
        /// 本门店
        /// </summary>
        Self = 4,

        /// <summary>
        /// 营业员（员工）
        /// </summary>
        Employee = 5,

        /// <summary>
        /// 客户
        /// </summary>
        Member = 6,

        /// <summary>
        /// 客户
        /// </summary>
        Guest = 7,

        /// <summary>
        /// 其它
        /// </summary>
        Other = 9
    }
}
