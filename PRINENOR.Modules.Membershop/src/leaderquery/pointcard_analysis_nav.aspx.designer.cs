namespace PRINENOR.Modules.Membershop.leaderquery
{
    public partial class pointcard_analysis_nav
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
