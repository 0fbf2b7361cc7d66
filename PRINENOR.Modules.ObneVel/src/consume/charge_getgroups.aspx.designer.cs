namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class charge_getgroups
    {
        protected global::System.Web.UI.WebControls.Repeater myRepeater;
    }
}
