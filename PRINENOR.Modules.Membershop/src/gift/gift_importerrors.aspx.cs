/*
 * Binds the failed import rows stored in session under GIFT_DICT_IMPORTERRORS to a repeater on the
 * first request.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using System.Data;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using PRINENOR.Modules.Membershop.Core.Business;

//礼品数据字典导入(错误明细)
namespace PRINENOR.Modules.Membershop.gift
{
    /// <summary>
    /// Shows failed dictionary-import rows from the current session, with the columns item name and
    /// reason.
    /// </summary>
    public class gift_importerrors : PRINENOR.Modules.Membershop.WebBase.BasePage
    {
        protected HtmlForm Form1;
        protected Repeater rpMain;

        private void Page_Load(object sender, EventArgs e)
        {
            // Binding runs only on the first load, not on postbacks; with no table in session, the
            // repeater stays empty.
            if (!Page.IsPostBack && Session["GIFT_DICT_IMPORTERRORS"] != null)
            {
                // A direct cast, so any value under this key that is not a DataTable throws
                // InvalidCastException.
                DataTable xdt = (DataTable)Session["GIFT_DICT_IMPORTERRORS"];
                rpMain.DataSource = xdt;
                rpMain.DataBind();
            }
        }
    }
}
