namespace PRINENOR.Modules.ObneVel.MyCenter.activity
{
    public partial class announcement_view
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;
    }
}
