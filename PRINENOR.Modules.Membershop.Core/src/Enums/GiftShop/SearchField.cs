namespace PRINENOR.Modules.Membershop.Core.Enums.GiftShop
{
    /// <summary>
    /// 礼品商城订单列表的搜索项（giftshop/order_editlist 的 searchfield 参数，取其整数值）
    /// </summary>
    public enum SearchField
    {
        /// <summary>订单号</summary>
        OrderNo = 1,
        /// <summary>会员卡号</summary>
        MemberID = 2,
        /// <summary>会员姓名</summary>
        MemberName = 3,
        /// <summary>收货人姓名</summary>
        CustomerName = 4,
        /// <summary>收货人手机</summary>
        CustomerMobile = 5
    }
}
