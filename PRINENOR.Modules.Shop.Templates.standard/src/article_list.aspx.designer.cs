namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class article_list
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Repeater rpMain;

        protected global::System.Web.UI.WebControls.Label lblHidden;
    }
}
