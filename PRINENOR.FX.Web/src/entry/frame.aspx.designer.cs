namespace PRINENOR.FX.Web.entry
{
    public partial class frame
    {
        protected global::System.Web.UI.WebControls.Repeater rpModules;

        protected global::System.Web.UI.WebControls.Repeater rpModules2;
    }
}
