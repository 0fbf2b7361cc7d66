/*
 * Renders the header navigation bar: Page_Load reads navigation items whose Status and Item_Type
 * are both '1', ordered by Order_Index, and binds them to rpHeaderNavMenuItems; refresh_site
 * downloads this page to rebuild mainnav_items.aspx.
 */
namespace PRINENOR.Modules.Shop.Admin.sysmanage.refresh_source
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using PRINENOR.Modules.Shop.Core.Business.Basic;


    public partial class site_navmenu : System.Web.UI.Page
    {
        private void Page_Load(object sender, System.EventArgs e)
        {
            NavMenuItem item = new NavMenuItem();
            DataTable dtb = null;
                        
            dtb = item.GetDataList("Status='1' AND Item_Type='1'", "Order_Index ASC");
            this.rpHeaderNavMenuItems.DataSource = dtb;
            this.rpHeaderNavMenuItems.DataBind();
        }
    }
}
