/*
 * Shows one outgoing gift bill read-only: the filtered billNo from the query string is looked up
 * through OutBill together with its items, the items fill the rpMain repeater and the bill's RID
 * goes into hfKey. The lookup and the binding happen only on the first request; a postback still
 * checks billNo but binds nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Controls;

using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;

using PRINENOR.Modules.Membershop.Core.Business.Gift;
using PRINENOR.Modules.Membershop.Core.Models.Gift;

using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.MembershopMobile.gift
{
    public partial class gift_outbill_view : BasePage_Admin
    {
        #region Properties

        /// <summary>
        /// 返回主数据实体类
        /// </summary>
        private OutBill bill = new OutBill();

        /// <summary>
        /// Filled only on the first request and left null on postbacks.
        /// </summary>
        protected OutBillInfo billInfo;
        #endregion

        #region Event handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            string billNo = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["billNo"]);
            // Response.End stops the request here, so a missing or empty billNo never reaches the
            // lookup.
            if (string.IsNullOrEmpty(billNo))
            {
                Response.Write("参数[billNo]的值无效！");
                Response.End();
            }
            if (!Page.IsPostBack)
            {
                billInfo = bill.GetEntity(billNo, true);
                // A RID of 0 counts as not found, the same as a null result.
                if (billInfo == null || billInfo.RID == 0)
                {
                    Response.Write("入库单不存在!");
                    Response.End();
                }

                if (billInfo.Items != null)
                {
                    rpMain.DataSource = billInfo.Items;
                    rpMain.DataBind();
                }

                hfKey.Value = billInfo.RID.ToString();
            }
        }

        #endregion Event handlers
    }
}
