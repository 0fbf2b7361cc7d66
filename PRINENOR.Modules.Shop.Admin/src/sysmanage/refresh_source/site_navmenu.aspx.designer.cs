namespace PRINENOR.Modules.Shop.Admin.sysmanage.refresh_source
{
    public partial class site_navmenu
    {
        protected global::System.Web.UI.WebControls.Repeater rpHeaderNavMenuItems;
    }
}
