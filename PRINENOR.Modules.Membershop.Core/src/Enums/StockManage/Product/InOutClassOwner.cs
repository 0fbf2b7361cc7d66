namespace PRINENOR.Modules.Membershop.Core.Enums.StockManage.Product
{
    /// <summary>
    /// All is 9, not 1 plus 2, so these values are not combinable flags.
    /// </summary>
    public enum InOutClassOwner
    {
        /// <summary>
        /// 门店
        /// </summary>
        Membershop = 1,

        /// <summary>
        /// 总部
        /// </summary>
        Zongbu = 2,

        /// <summary>
        /// 门店和总部
        /// </summary>
        All = 9
    }
}
