/*
 * Shows a DataTable that must already be in session under the key EMPLOYEE_IMPORTLOG, binding it
 * to the repeater on the first request only.
 */
using System;


using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.Utils;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Business;


namespace PRINENOR.Modules.Membershop.basic
{
    /// <summary>
    /// employee_importlog 的摘要说明
    /// </summary>
    public class employee_importlog : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // If the entry is absent the repeater stays unbound and renders nothing. The entry
                // is read but not removed, so it stays available for later requests.
                if (this.Session["EMPLOYEE_IMPORTLOG"] != null)
                {
                    // The entry must hold a DataTable, because the direct cast throws for any
                    // other type.
                    DataTable dt = (DataTable)this.Session["EMPLOYEE_IMPORTLOG"];
                    rpMain.DataSource = dt;
                    rpMain.DataBind();
                }
            }
        }


    }
}
