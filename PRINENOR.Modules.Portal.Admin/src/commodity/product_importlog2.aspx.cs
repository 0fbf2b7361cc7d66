/*
 * Binds the failure log that product_import2 stores in Session under "PORTAL_PRODUCT_IMPORTLOG2",
 * after an import where not every row succeeded, to rpMain; each row holds a product name, a
 * result and a reason.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.Portal.WebBase;
using PRINENOR.Modules.Portal.Core;

namespace PRINENOR.Modules.Portal.Admin.commodity
{
    public partial class product_importlog2 : BasePage_Admin
    {
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                if (Session["PORTAL_PRODUCT_IMPORTLOG2"] != null)
                {
                    // The log is read but not removed, so reopening this page shows the same table
                    // until a later import replaces it.
                    DataTable dt = (DataTable)Session["PORTAL_PRODUCT_IMPORTLOG2"];
                    
                    this.rpMain.DataSource = dt;
                    this.rpMain.DataBind();
                }
            }
        }
    }
}
