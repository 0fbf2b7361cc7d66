namespace PRINENOR.Modules.ObneVel.basic
{
    public partial class systemconfig_nav
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
