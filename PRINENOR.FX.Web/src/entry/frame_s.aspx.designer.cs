namespace PRINENOR.FX.Web.entry
{
    public partial class frame_s
    {
        protected global::System.Web.UI.WebControls.Repeater rpPrivsLevel0;
    }
}
