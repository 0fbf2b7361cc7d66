namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_stocktaking_print
    {
        protected global::System.Web.UI.WebControls.Label lblFormTitle;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
