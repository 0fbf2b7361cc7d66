namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class charge_getgroupitems
    {
        protected global::System.Web.UI.WebControls.Repeater myRepeater;
    }
}
