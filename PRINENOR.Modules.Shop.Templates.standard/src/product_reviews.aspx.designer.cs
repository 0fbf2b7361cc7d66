namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class product_reviews
    {
        protected global::System.Web.UI.WebControls.Repeater rpMain;

        protected global::System.Web.UI.WebControls.Label lblHidden;
    }
}
