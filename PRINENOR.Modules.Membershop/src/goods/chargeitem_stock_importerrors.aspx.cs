/*
 * Shows the rows that failed the last stock import by binding, on the first request only, the
 * error table that chargeitem_stock_import stores in session under "GOODS_STOCK_IMPORTERRORS" to
 * the repeater. When session holds no such table, the repeater is left unbound.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_stock_importerrors : BasePage
    {
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                if (Session["GOODS_STOCK_IMPORTERRORS"] != null)
                {
                    DataTable dt = (DataTable)Session["GOODS_STOCK_IMPORTERRORS"];

                    rpMain.DataSource = dt;
                    rpMain.DataBind();
                }
            }
        }
    }
}
