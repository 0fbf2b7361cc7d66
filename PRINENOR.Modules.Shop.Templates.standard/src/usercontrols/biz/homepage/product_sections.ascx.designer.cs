namespace PRINENOR.Modules.Shop.Templates.standard.usercontrols.biz.homepage
{
    public partial class product_sections
    {
        protected global::System.Web.UI.WebControls.Repeater rpMain;

        protected global::System.Web.UI.WebControls.Label lblHidden;
    }
}
