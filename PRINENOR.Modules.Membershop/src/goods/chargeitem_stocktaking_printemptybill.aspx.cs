/*
 * Renders a printable stocktaking bill for rid on the first load. The bill header goes into the
 * public billInfo field, and every item of the bill is bound to rpMain in RID order.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using System.Data;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.Modules.Membershop.Core.Models.Goods;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;

namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_stocktaking_printemptybill : BasePage_Edit
    {
        #region 全局变量
        public StocktakingBillInfo billInfo;
        int RID;
        private Stocktaking stocktaking = new Stocktaking();
        #endregion

        #region 页面事件处理

        protected void Page_Load(object sender, EventArgs e)
        {
            RID = context.GetIntFromQueryString("rid");
            // An unparsable rid ends the response before any lookup.
            if (RID == INT_PARSE_ERROR)
            {
                Response.Write("参数rid的值无效！");
                Response.End();
            }

            #region 数据呈现
            if (!Page.IsPostBack)
            {
                billInfo = stocktaking.GetStocktakingBillEntity(RID);
                // A missing bill, or one whose RID is 0, ends the response.
                if (billInfo == null || billInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已删除！");
                    Response.End();
                }

                // Asking for page 1 with a page size of int.MaxValue fetches all items of the bill
                // at once.
                DataTable dt = stocktaking.GetStocktakingBillItemDataList(1, int.MaxValue, "MasterID=" + RID, "RID ASC");
                rpMain.DataSource = dt;
                rpMain.DataBind();
            }
            #endregion 数据呈现
        }
        #endregion
    }
}
