namespace PRINENOR.Modules.Shop.Admin.sysmanage.refresh_source
{
    public partial class product_menus
    {
        protected global::System.Web.UI.WebControls.Repeater rpTopestMenus;
        protected global::System.Web.UI.WebControls.Repeater rpTopestMenus2;
    }
}
