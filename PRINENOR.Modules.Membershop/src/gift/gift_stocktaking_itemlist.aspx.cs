/*
 * Shows every item of one stocktaking bill. Page_Load rejects an invalid rid, loads the bill into
 * billInfo and stops when it does not exist. It then binds all of the bill's items to rpMain in a
 * single unpaged query.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;

namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_stocktaking_itemlist : BasePage_Edit
    {
        #region 变量定义

        private PRINENOR.Modules.Membershop.Core.Business.Gift.Stocktaking stocktaking = new PRINENOR.Modules.Membershop.Core.Business.Gift.Stocktaking();

        /// <summary>
        /// Assigned only on a first load, so it stays null on postbacks.
        /// </summary>
        public StocktakingBillInfo billInfo;

        int RID;

        #endregion

        #region 页面加载

        protected void Page_Load(object sender, EventArgs e)
        {
            RID = context.GetIntFromQueryString("rid");
            if (RID == -1)
            {
                //信息展示 - 请求参数有误
                Response.Write("参数rid的值无效！");
                Response.End();
            }

            //如果不是回送
            if (!this.Page.IsPostBack)
            {
                billInfo = stocktaking.GetStocktakingBillEntity(RID);
                // A null result or a RID of 0 both count as "no such bill".
                if (billInfo == null || billInfo.RID == 0)
                {
                    //信息展示 - 未知的编号
                    Response.Write("该记录不存在或已删除！");
                    Response.End();
                }

                // Page 1 with a page size of int.MaxValue returns all of the bill's items at once,
                // sorted by RID ascending.
                DataTable table = stocktaking.GetStocktakingBillItemDataList(1,int.MaxValue,"MasterID=" + RID.ToString(),"RID ASC");

                this.rpMain.DataSource = table;
                this.rpMain.DataBind();
            }
        }
        #endregion

    }
}
