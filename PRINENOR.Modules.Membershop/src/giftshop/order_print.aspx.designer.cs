namespace PRINENOR.Modules.Membershop.giftshop
{
    public partial class order_print
    {
        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
