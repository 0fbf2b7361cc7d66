namespace PRINENOR.Modules.Membershop.leaderquery
{
    public partial class walletcharge_analysis_nav
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
