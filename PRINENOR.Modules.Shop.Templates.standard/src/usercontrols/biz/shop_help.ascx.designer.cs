namespace PRINENOR.Modules.Shop.Templates.standard.usercontrols.biz
{
    public partial class shop_help
    {
        protected global::System.Web.UI.WebControls.Repeater rpMain;

        protected global::System.Web.UI.WebControls.Label lblHidden;
    }
}
