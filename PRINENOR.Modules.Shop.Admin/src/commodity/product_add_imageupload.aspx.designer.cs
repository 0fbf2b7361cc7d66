namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class product_add_imgeupload
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
