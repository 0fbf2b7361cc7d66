namespace PRINENOR.Modules.Portal.Admin.commodity
{
    public partial class product_importlog1
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
