/*
 * Shows the import result table that sitetemplate_import stores in session under
 * PORTAL_SITETEMPLATE_IMPORTLOG, binding it to rpMain on first load. When the session holds no
 * log, nothing is bound.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace PRINENOR.Modules.Portal.Admin.basic
{
    public partial class sitetemplate_importlog : PRINENOR.Modules.Portal.WebBase.BasePage_Admin
    {
        private void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // The session entry is left in place, so reloading the page shows the same log
                // until another import replaces it.
                if (Session["PORTAL_SITETEMPLATE_IMPORTLOG"] != null)
                {
                    System.Data.DataTable dtb = (System.Data.DataTable)Session["PORTAL_SITETEMPLATE_IMPORTLOG"];
                    this.rpMain.DataSource = dtb;
                    this.rpMain.DataBind();
                }
            }
        }
    }
}
