namespace PRINENOR.Modules.Membershop.Core.Enums.GiftShop
{
    /// <summary>
    /// Starts at 1; an unset 0 is neither member nor shop operator.
    /// </summary>
    public enum OperatorType
    {
        /// <summary>
        /// 会员
        /// </summary>
        Member=1,

        /// <summary>
        /// 门店营业员
        /// </summary>
        ShopOperator=2

    }
}
