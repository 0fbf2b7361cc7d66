/*
 * Confirms a stocktaking sheet. A GET with rid loads the sheet and checks its status. It stops or
 * redirects for the states handled elsewhere, and otherwise shows the item count, the sheet id and
 * the bill number. A request with act=finish calls Finish, which passes the sheet id from the
 * posted hfStockBillID field to FinishCreateStocktakingBill. The result goes back through
 * ResponseOk or ResponseError before any rid handling.
 */
using System;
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
    public partial class gift_stocktaking_step3 : BasePage_Edit
    {
        #region 变量定义

        private PRINENOR.Modules.Membershop.Core.Business.Gift.Stocktaking stocktaking = new PRINENOR.Modules.Membershop.Core.Business.Gift.Stocktaking();

        /// <summary>
        /// Public so the markup can read the sheet, such as its bill number. It is set only on the
        /// first GET.
        /// </summary>
        public StocktakingBillInfo billInfo;

        /// <summary>
        /// Set from rid on each request without act. Finish does not use it and takes the id from
        /// the form.
        /// </summary>
        int RID;

        #endregion

        #region 页面加载

        protected void Page_Load(object sender, EventArgs e)
        {
            //===处理参数'act'=============================================================
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                #region 分支参数value

                bool actRet = false;
                string actResultDesc = null;
                // The match is case-sensitive: only the exact value "finish" reaches Finish.
                // Anything else gives ResponseError with a null message.
                switch (act)
                {
                    case "finish":
                        actRet = Finish(out actResultDesc);
                        break;
                }
                #endregion

                if (actRet)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        actResultDesc = "未知的参数值：act=" + act;
                    }
                    ResponseError(actResultDesc);
                }
                // The return keeps act requests away from the rid check and the status redirects
                // below.
                return;
            }
            //===========================================================================


            RID = context.GetIntFromQueryString("rid");
            // A rid of -1 is rejected before the sheet lookup. Response.End stops the request.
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
                if (billInfo == null || billInfo.RID == 0)
                {
                    //信息展示 - 未知的编号
                    Response.Write("该记录不存在或已删除！");
                    // Response.End stops the request, so the status checks below run only with a
                    // loaded sheet.
                    Response.End();
                }
                // Canceled sheets stop here. Create status goes back to step 2 and Finished goes
                // to the bill view, so only other statuses reach the confirm form.
                if (billInfo.Status == StocktakingBillStatus.Canceled.ToString("d"))
                {
                    Response.Write("本次盘点已取消！");
                    Response.End();
                }
                if (billInfo.Status == StocktakingBillStatus.NotBegin.ToString("d"))
                {
                    // The return stops Page_Load, so the count and hidden fields are not set for a
                    // redirected request.
                    Response.Redirect("gift_stocktaking_step2.aspx?rid=" + RID.ToString());
                    return;
                }
                if (billInfo.Status == StocktakingBillStatus.Finished.ToString("d"))
                {
                    Response.Redirect("gift_stocktakingbill_view.aspx?rid=" + RID.ToString());
                    return;
                }

                // Counted the same way as in step 2, by the sheet's MasterID.
                int cnt = stocktaking.GetStocktakingBillItemDataListCnt("MasterID=" + RID.ToString());

                this.ltItemCount.Text = cnt.ToString();
                // Finish reads this value back from a form field of the same name.
                this.hfStockBillID.Value = RID.ToString();
                // The bill number is also sent to the page for the client script.
                this.hfStockBillNo.Value = billInfo.Bill_No;
            }
        }
        #endregion

        #region 确认


        /// <summary>
        /// 确认
        /// </summary>
        private bool Finish(out string errorInfo)
        {
            // Empty on success. Each failure path below replaces it.
            errorInfo = string.Empty;

            PRINENOR.Modules.Membershop.Core.Business.Gift.Stocktaking instance = new PRINENOR.Modules.Membershop.Core.Business.Gift.Stocktaking();
            //===================================================================================================================================
            //--------------------------------------------------
            //数据赋值及校验-开始
            //--------------------------------------------------
            int stockBillID = int.Parse(Request.Form["hfStockBillID"]);
            //--------------------------------------------------
            //数据赋值及校验-结束
            //--------------------------------------------------

            //--------------------------------------------------
            //执行处理-开始
            //--------------------------------------------------
            try
            {
                string resultDesc = null;
                // The confirm call is the same FinishCreateStocktakingBill used by step 2. This
                // page runs no item-count check first.
                bool succeeded = instance.FinishCreateStocktakingBill(stockBillID);
                // On false, errorInfo takes resultDesc, which nothing assigns, so the error reply
                // carries no message.
                if (succeeded)
                {
                    //成功
                    return true;
                }
                else
                {
                    //提示错误
                    errorInfo = resultDesc;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // An exception from the call becomes an error reply with its message.
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
            //--------------------------------------------------
            //执行处理-结束
            //--------------------------------------------------
        }

        #endregion
    }
}
