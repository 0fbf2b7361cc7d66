/*
 * Lists the rows that the gift stock import rejected, each with its reason. It binds the error
 * table stored in session by gift_stock_import to a repeater on the first load, and shows nothing
 * if no import has stored one.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using System.Data;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Enums;

//礼品库存初始化预览(错误明细)
namespace PRINENOR.Modules.Membershop.gift
{
    public class gift_stock_importerrors : PRINENOR.Modules.Membershop.WebBase.BasePage
    {
        protected HtmlForm Form1;
        protected Repeater rpMain;

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack && Session["GIFT_STOCK_IMPORTERRORS"] != null)
            {
                DataTable xdt = (DataTable)Session["GIFT_STOCK_IMPORTERRORS"];
                rpMain.DataSource = xdt;
                rpMain.DataBind();
            }
        }
    }
}
