namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class product_edit_uploadimage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblFormTitle;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
    }
}
