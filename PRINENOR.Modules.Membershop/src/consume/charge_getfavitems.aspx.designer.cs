namespace PRINENOR.Modules.Membershop.consume
{
    public partial class charge_getfavitems
    {
        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
