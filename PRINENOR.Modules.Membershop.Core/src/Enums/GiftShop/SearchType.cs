namespace PRINENOR.Modules.Membershop.Core.Enums.GiftShop
{
    /// <summary>
    /// 礼品商城订单列表的匹配方式（giftshop/order_editlist 的 searchtype 参数，取其整数值）
    /// </summary>
    public enum SearchType
    {
        /// <summary>模糊匹配</summary>
        LeftLike = 1,
        /// <summary>精确匹配</summary>
        Exact = 2
    }
}
