namespace PRINENOR.Modules.Shop.Admin.sale
{
    public partial class refund_money
    {
    }
}
