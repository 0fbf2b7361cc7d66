namespace PRINENOR.FX.Web.admin.tools
{
    public partial class tools_nav
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
