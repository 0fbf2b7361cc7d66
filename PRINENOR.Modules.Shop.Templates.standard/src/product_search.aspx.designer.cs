namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class product_search
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Literal literalLocation;
        protected global::System.Web.UI.WebControls.TextBox txtMinPrice;
        protected global::System.Web.UI.WebControls.TextBox txtMaxPrice;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.Repeater rpProducts;
        protected global::System.Web.UI.WebControls.Label lblHidden;
    }
}
