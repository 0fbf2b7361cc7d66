namespace PRINENOR.Modules.Portal.Admin.commodity
{
    public partial class product_loadImages
    {
        protected global::System.Web.UI.WebControls.Repeater rpMain;

        protected global::System.Web.UI.WebControls.Label lblHidden;
    }
}
