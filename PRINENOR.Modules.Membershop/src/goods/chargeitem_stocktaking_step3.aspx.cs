/*
 * Step page for an existing stocktaking bill. On render, it loads the bill for rid and routes by
 * status. When the bill stays on this page, it shows the item count and stores the bill id and
 * number in hidden fields. A request with act=finish calls FinishCreateStocktakingBill for the
 * bill id posted back in hfStockBillID and answers through ResponseOk or ResponseError. Unlike the
 * step 2 page, Finish here does not check the item count first.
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
    public partial class chargeitem_stocktaking_step3 : BasePage_Edit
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
                // act is matched case-sensitively. Only lower-case finish runs Finish; any other
                // value ends in ResponseError.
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
                // The page routes by bill status: a cancelled bill stops here, a new bill goes
                // back to step 2, and a bill in 接收完成 goes to the view page. Any other status stays
                // on this page.
                if (billInfo.Status == ((int)StocktakingBillStatus.Canceled).ToString("d"))
                {
                    Response.Write("本次盘点已取消！");
                    Response.End();
                }
                else if (billInfo.Status == ((int)StocktakingBillStatus.NotBegin).ToString("d"))
                {
                    // Response.Redirect(url) ends the response; the return stops this method in
                    // any case.
                    Response.Redirect("chargeitem_stocktaking_step2.aspx?rid=" + RID);
                    return;
                }
                else if (billInfo.Status == ((int)StocktakingBillStatus.Finished).ToString("d"))
                {
                    Response.Redirect("chargeitem_stocktakingbill_view.aspx?rid=" + RID);
                    return;
                }

                // Shows the bill's item count for the statuses that stay on this page.
                int itemcount = stocktaking.GetStocktakingBillItemDataListCnt("MasterID=" + RID);
                ltItemCount.Text = itemcount.ToString();
                hfStockBillID.Value = RID.ToString();
                // The bill number is written into hfStockBillNo next to the id for the rendered
                // page.
                hfStockBillNo.Value = billInfo.Bill_No;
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
            // throws in int.Parse, outside the try block.
            int stockbillID = int.Parse(Request.Form["hfStockBillID"]);
            try
            {
                string eInfo = null;
                // Only true or false comes back; an exception from the call is turned into the
                // error message below.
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
