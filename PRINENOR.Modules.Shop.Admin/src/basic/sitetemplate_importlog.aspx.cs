/*
 * Shows the import results that sitetemplate_import stored in session under
 * SHOP_SITETEMPLATE_IMPORTLOG, binding that DataTable to rpMain on the first load; when no log is
 * stored, the repeater is left unbound.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace PRINENOR.Modules.Shop.Admin.basic
{
    /// <summary>
    /// sitetemplate_importlog 的摘要说明。
    /// </summary>
    public partial class sitetemplate_importlog : WebBase.BasePage_Admin
    {
        private void Page_Load(object sender, EventArgs e)
        {
            // 第一次读页面
            if (!Page.IsPostBack && Session["SHOP_SITETEMPLATE_IMPORTLOG"] != null)
            {
                DataTable dtbLog = (DataTable)Session["SHOP_SITETEMPLATE_IMPORTLOG"];
                rpMain.DataSource = dtbLog;
                rpMain.DataBind();
            }
        }
    }
}
