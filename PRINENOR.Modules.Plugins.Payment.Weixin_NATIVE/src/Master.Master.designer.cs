namespace PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE
{
    public partial class Master1
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder cpHead;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder cpMain;
    }
}
