/*
 * Lists the rows that failed a gift stock import. On first load, the repeater is bound to the
 * DataTable that gift_stock_import stores in session under GIFT_STOCK_IMPORTERRORS: the Excel
 * columns plus a 导入失败原因 column.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.ObneVel.Core;
using static PRINENOR.FX.Core.SystemInfo;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.FX.WebBase;
using PRINENOR.Controls;

namespace PRINENOR.Modules.ObneVel.gift
{
    public partial class gift_stock_importerrors : PRINENOR.Modules.ObneVel.WebBase.BasePage
    {
        #region 页面基本事件、方法
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // If the key is empty, the repeater stays unbound and the page shows no rows;
                // postbacks never rebind.
                if (Session["GIFT_STOCK_IMPORTERRORS"] != null)
                {
                    DataTable dtErrors = (DataTable)Session["GIFT_STOCK_IMPORTERRORS"];

                    myRepeater.DataSource = dtErrors;
                    myRepeater.DataBind();
                }
            }
        }
        #endregion 页面基本事件、方法
    }
}
