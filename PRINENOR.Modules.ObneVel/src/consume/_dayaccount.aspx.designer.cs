namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class _dayaccount
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblLastDayAccountInfo;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span_czzstotal;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span_xfyhtotal;
    }
}
