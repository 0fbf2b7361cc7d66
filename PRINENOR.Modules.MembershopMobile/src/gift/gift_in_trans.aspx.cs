/*
 * Lets the current shop finish its gift stock initialization. A plain first request checks whether
 * initialization is already done and redirects to gift_in.aspx if so, so this page only shows
 * while initialization is open. A request with act=fininshInit marks initialization as finished
 * through Stock.FinishStockInit and answers with ResponseOk or ResponseError.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.MembershopMobile.WebBase;

namespace PRINENOR.Modules.MembershopMobile.gift
{
    using PRINENOR.Modules.Membershop.Core.Business.Gift;
    using PRINENOR.Modules.Membershop.Core.Enums;
    using PRINENOR.Modules.Membershop.Core.Models.Gift;
    using PRINENOR.BizComponents.SystemBasic.Entities.Models;
    using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
    using PRINENOR.BizComponents.SystemBasic.DataInterface;
    using PRINENOR.BizComponents.CommonEntities.Enums;

    public partial class gift_in_trans : BasePage_Admin
    {
        #region Page_Load

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool isOk = false;
                string errorInfo = null;
                switch (act)
                {
                    // Clients must send the act value exactly as spelled here, fininshInit, or
                    // they get the unknown-value error.
                    case "fininshInit":
                        isOk = FinishInit(out errorInfo);
                        break;
                }

                if (isOk)
                {
                    ResponseOk();
                }
                else
                {
                    // FinishInit always fills errorInfo when it fails, so this fallback only
                    // covers an act value that matched no case.
                    if (string.IsNullOrEmpty(errorInfo)) errorInfo = "未知的参数值：act=" + act;
                    ResponseError(errorInfo);
                }
            }
            else
            {
                if (!this.Page.IsPostBack)
                {
                    bool inited = false;
                    // inited comes back through the out parameter; the return value of
                    // CheckStockInitStatus is not used.
                    new Stock().CheckStockInitStatus(ShopCode, out inited);
                    if (inited)
                    {
                        // Passing true ends the response, so nothing after the redirect runs for a
                        // shop that is already initialized.
                        Response.Redirect("gift_in.aspx", true);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns true only when FinishStockInit reports success. A false result and a thrown
        /// exception each produce their own message in errorInfo.
        /// </summary>
        private bool FinishInit(out string errorInfo)
        {
            errorInfo = string.Empty;

            try
            {
                bool isOk = new Stock().FinishStockInit(ShopCode);
                if (!isOk)
                {
                    errorInfo = "更新初始化完成标记失败！";
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // The exception text is added to the message so the client can show why the update
                // failed.
                errorInfo = "操作失败：" + ex.Message;
                return false;
            }
        }

    }
}
