namespace PRINENOR.Modules.Portal.Admin.basic
{
    public partial class update_navmenu
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Repeater rpHeaderNavMenuItems;
        protected global::System.Web.UI.WebControls.Label lblHidden;
        protected global::System.Web.UI.WebControls.Repeater rpFooterNavMenuItems;
        protected global::System.Web.UI.WebControls.Repeater rpMobileHeaderNavMenuItems;
        protected global::System.Web.UI.WebControls.Repeater rpMobileFooterNavMenuItems;
    }
}
