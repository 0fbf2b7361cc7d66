namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_stock_importerrors
    {
        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
