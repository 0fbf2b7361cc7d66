namespace PRINENOR.Modules.Membershop.Core.Enums.Transaction
{
    /// <summary>
    /// 订单类型
    /// </summary>
    public enum OrderTransactionType
    {
        /// <summary>
        /// 先支付
        /// </summary>
        PayFirst = 1,

        /// <summary>
        /// 货到付款
        /// </summary>
        Huodaofukuan = 2
    }
}
