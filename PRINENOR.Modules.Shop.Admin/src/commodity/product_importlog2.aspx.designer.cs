namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class product_importlog2
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
