namespace PRINENOR.Modules.Membershop.consume
{
    public partial class charge_getgroupitems
    {
        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
