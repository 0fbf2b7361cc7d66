/*
 * Lists the failed rows of a stock import, binding the DataTable found in Session under
 * "GOODS_STOCK_IMPORTERRORS" to a Repeater on the first request.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;

namespace PRINENOR.Modules.ObneVel.goods
{
    public class chargeitem_stock_importerrors : BasePage
    {
        protected HtmlHead Head1;
        protected HtmlForm Form1;
        protected Repeater myRepeater;

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Without a stored table nothing is bound, so the Repeater shows no rows; the cast
                // below assumes the entry is a DataTable.
                if (Session["GOODS_STOCK_IMPORTERRORS"] != null)
                {
                    DataTable dt = (DataTable)Session["GOODS_STOCK_IMPORTERRORS"];
                    myRepeater.DataSource = dt;
                    myRepeater.DataBind();
                }
            }
        }
    }
}
