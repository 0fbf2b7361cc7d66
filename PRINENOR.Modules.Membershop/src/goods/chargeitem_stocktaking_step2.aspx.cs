/*
 * Second step of creating a stocktaking bill. Without act, it shows a NotBegin bill's item count
 * and stores the bill id in hfStockBillID. With act=finish, it reads that id back from the posted
 * form and completes creation through FinishCreateStocktakingBill, after refusing a bill that has
 * no items. A bill in any status other than NotBegin is rejected on render.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.Modules.Membershop.Core.Models.Goods;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;

namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_stocktaking_step2 : BasePage_Edit
    {
        #region 全局变量
        public StocktakingBillInfo billInfo;
        int RID;
        private Stocktaking stocktaking = new Stocktaking();
        #endregion

        #region 页面事件处理
        protected void Page_Load(object sender, EventArgs e)
        {
            #region 数据处理
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                bool ifSuccess = false;
                string errorInfo = null;
                // act is matched case-sensitively here. Only lower-case finish runs Finish;
                // anything else falls through to ResponseError.
                switch (act)
                {
                    case "finish":
                        ifSuccess = Finish(out errorInfo);
                        break;
                    default:
                        break;
                }

                if (ifSuccess)
                {
                    ResponseOk();
                    return;
                }
                if (string.IsNullOrEmpty(act)) errorInfo = "未知的参数值：act=" + act;
                ResponseError(errorInfo);
                return;
            }
            RID = context.GetIntFromQueryString("rid");
            // An unparsable rid ends the response before the bill is loaded.
            if (RID == INT_PARSE_ERROR)
            {
                Response.Write("参数rid的值无效！");
                Response.End();
            }

            #endregion 数据处理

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
                // Status is compared as the numeric string of the enum value. Only NotBegin bills
                // can be shown in this step.
                if (billInfo.Status != ((int)StocktakingBillStatus.NotBegin).ToString("d"))
                {
                    Response.Write("该盘点单的状态不允许执行该操作！");
                    Response.End();
                }
                // The number of items already attached to the bill is shown to the user.
                int itemcount = stocktaking.GetStocktakingBillItemDataListCnt("MasterID=" + RID);
                ltItemCount.Text = itemcount.ToString();
                hfStockBillID.Value = RID.ToString();
            }
            #endregion 数据呈现
        }
        #endregion

        #region 辅助方法
        /// <summary>
        /// 执行更新
        /// </summary>
        /// <param name="errorInfo">如果操作失败，获取出错信息</param>
        /// <returns>是否执行更新成功</returns>
        private bool Finish(out string errorInfo)
        {
            errorInfo = string.Empty;
            Stocktaking stock = new Stocktaking();
            // The bill id comes from the posted hidden field. A missing or non-numeric value
            // throws in int.Parse, outside both try blocks.
            int stockbillID= int.Parse(Request.Form["hfStockBillID"]);
            int itemcount;
            try
            {
                itemcount = stock.GetStocktakingBillItemDataListCnt("MasterID=" + stockbillID);
                // A bill with zero items stops here with the message prefixed 01|, before anything
                // is finished.
                if (itemcount == 0)
                {
                    errorInfo = "01|尚未指定要盘点的商品！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "业务校验校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string eInfo = null;
                // FinishCreateStocktakingBill reports only true or false; exceptions from it
                // become the error message below.
                bool ifSuccess = stock.FinishCreateStocktakingBill(stockbillID);
                if (ifSuccess) return true;

                errorInfo = eInfo;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion 辅助方法        
    }
}
