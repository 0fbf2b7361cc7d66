namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_stocktaking_print
    {
        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
