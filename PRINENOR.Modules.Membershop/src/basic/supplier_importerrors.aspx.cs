/*
 * Lists failed supplier import rows: on the first load, if Session holds the SUPPLIER_IMPORTERRORS
 * table written by the supplier import page, it binds that table to the rpMain repeater; otherwise
 * nothing is bound.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.basic
{
    /// <summary>
    /// 供应商模板导入错误列表
    /// </summary>
    public partial class supplier_importerrors : BasePage
    {
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack && Session["SUPPLIER_IMPORTERRORS"] != null)
            {
                DataTable dtError = (System.Data.DataTable)Session["SUPPLIER_IMPORTERRORS"];
                rpMain.DataSource = dtError;
                rpMain.DataBind();
            }
        }
    }
}
