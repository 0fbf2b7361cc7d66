/*
 * Checks and completes item entry on a stocktaking sheet. A GET with rid loads the sheet and ends
 * the response unless the sheet exists and is in NotBegin status. It then shows the item count in
 * ltItemCount and stores the id in hfStockBillID. A request with act=finish calls Finish instead,
 * and the answer goes out through ResponseOk or ResponseError before the rid handling. Finish
 * reads the id from the posted hfStockBillID field and refuses a sheet with no items. Otherwise it
 * calls FinishCreateStocktakingBill.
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
    public partial class gift_stocktaking_step2 : BasePage_Edit
    {
        #region 变量定义

        private PRINENOR.Modules.Membershop.Core.Business.Gift.Stocktaking stocktaking = new PRINENOR.Modules.Membershop.Core.Business.Gift.Stocktaking();

        /// <summary>
        /// Public so the markup can show fields of the sheet. It is set only on the first GET.
        /// </summary>
        public StocktakingBillInfo billInfo;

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
                // An act other than "finish" leaves actResultDesc null, so ResponseError is sent
                // with no message.
                string actResultDesc = null;
                // act is matched case-sensitively: only "finish" is handled.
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
                // Returning here keeps act requests away from the rid check and page binding
                // below.
                return;
            }
            //===========================================================================


            RID = context.GetIntFromQueryString("rid");
            // A rid of -1 is rejected. Response.End ends the request, so the lookup below never
            // runs with that value.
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
                    // Response.End stops the request, so the status check below never sees a null
                    // billInfo.
                    Response.End();
                }
                // Only sheets in Create status may finish entry here. Any other status ends the
                // response.
                if (billInfo.Status != StocktakingBillStatus.NotBegin.ToString("d"))
                {
                    Response.Write("该盘点单的状态不允许执行该操作！");
                    Response.End();
                }

                // Uses the same MasterID condition as the item list pages, so the count matches
                // what they show.
                int cnt = stocktaking.GetStocktakingBillItemDataListCnt("MasterID=" + RID.ToString());

                this.ltItemCount.Text = cnt.ToString();

                // Finish reads the sheet id back from a form field of the same name.
                this.hfStockBillID.Value = RID.ToString();
            }
        }

        #endregion

        #region 完成录入


        /// <summary>
        /// 完成录入
        /// </summary>
        private bool Finish(out string errorInfo)
        {
            // Empty on success. Every failure path below replaces it.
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
            //业务校验-开始
            //--------------------------------------------------
            int cnt = 0;
            try
            {
                // The count is taken again at finish time, so the check sees items added or
                // deleted after the page was shown.
                cnt = instance.GetStocktakingBillItemDataListCnt("MasterID=" + stockBillID.ToString());
                // Entry cannot finish with no items. The "01|" prefix marks this error code for
                // the client.
                if (cnt == 0)
                {
                    errorInfo = "01|尚未指定要盘点的礼品！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                // A failing count query stops the finish and reports its exception message.
                errorInfo = "业务校验校验失败：" + ex.Message;
                return false;
            }
            //--------------------------------------------------
            //业务校验-结束
            //--------------------------------------------------

            //--------------------------------------------------
            //执行处理-开始
            //--------------------------------------------------
            try
            {
                string resultDesc = null;
                // resultDesc is never assigned, so a false return gives a null error message.
                bool succeeded = instance.FinishCreateStocktakingBill(stockBillID);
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
                // An exception from the finish call becomes an error reply with its message.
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
