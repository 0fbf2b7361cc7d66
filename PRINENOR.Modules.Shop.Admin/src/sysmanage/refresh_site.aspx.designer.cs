namespace PRINENOR.Modules.Shop.Admin.sysmanage
{
    public partial class refresh_site
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblFormTitle;
        protected global::System.Web.UI.WebControls.Button btnRefreshSite;
        protected global::System.Web.UI.WebControls.Label lblRefreshSiteInfo;
    }
}
