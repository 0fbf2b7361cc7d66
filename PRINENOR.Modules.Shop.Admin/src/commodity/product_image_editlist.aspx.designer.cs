namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class product_image_editlist
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
    }
}
