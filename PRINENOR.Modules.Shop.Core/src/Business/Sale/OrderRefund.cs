namespace PRINENOR.Modules.Shop.Core.Business.Sale
{
    /// <summary>
    /// 商城订单退款（退货）申请
    /// </summary>
    public partial class OrderRefund
    {
    }
}
