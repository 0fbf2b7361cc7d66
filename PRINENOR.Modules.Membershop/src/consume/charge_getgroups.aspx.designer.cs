namespace PRINENOR.Modules.Membershop.consume
{
    public partial class charge_getgroups
    {
        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
