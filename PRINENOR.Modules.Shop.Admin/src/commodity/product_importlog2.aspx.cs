/*
 * Lists the rows that failed in the last product import. product_import2 stores its log DataTable
 * under SHOP_PRODUCT_IMPORTLOG2 after a partial import, and this page binds it to rpMain.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.Config;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.Modules.Shop.Core.Business;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Modules.Shop.Core.Models.Commodity;

namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class product_importlog2 : PRINENOR.Modules.Shop.WebBase.BasePage_Admin
    { 
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Nothing is bound when no log is stored, and postbacks don't rebind.
            if (!Page.IsPostBack && Session["SHOP_PRODUCT_IMPORTLOG2"] != null)
            {
                DataTable dtbLog = (DataTable)Session["SHOP_PRODUCT_IMPORTLOG2"];
                rpMain.DataSource = dtbLog;
                rpMain.DataBind();
            }
        }
    }
}
