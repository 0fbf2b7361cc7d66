namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class product_brands
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase.Ads_TopX_List ads_mainBanner;
        protected global::System.Web.UI.WebControls.Literal literalLocation;
        protected global::System.Web.UI.WebControls.Repeater rpBrands;
        protected global::System.Web.UI.WebControls.Repeater rpProducts;
        protected global::System.Web.UI.WebControls.Label lblHidden;
    }
}
