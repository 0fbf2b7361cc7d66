namespace PRINENOR.FX.Web.entry
{
    public partial class frame_s_v2
    {
        protected global::System.Web.UI.WebControls.Repeater rpPrivsLevel0;
    }
}
