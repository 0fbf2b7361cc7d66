namespace PRINENOR.Modules.Portal.Admin.basic
{
    public partial class sitetemplate_importlog
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
