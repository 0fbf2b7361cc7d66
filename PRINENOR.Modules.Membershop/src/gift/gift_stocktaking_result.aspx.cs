/*
 * Shows the items of a stocktaking sheet and applies the stock adjustment. A GET with rid checks
 * that the sheet exists, binds all its items to rpMain and stores the sheet id in hfStockBillID. A
 * request with act=adjustStock runs AdjustStock and answers through ResponseOk or ResponseError
 * before any rid handling. AdjustStock takes the sheet id and the adjust type from the posted
 * stockBillID and adjustType fields, not from rid. The markup calls SetRowStyle to mark rows whose
 * two quantities differ.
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
    public partial class gift_stocktaking_result : BasePage_Edit
    {
        #region 变量定义

        private PRINENOR.Modules.Membershop.Core.Business.Gift.Stocktaking stocktaking = new PRINENOR.Modules.Membershop.Core.Business.Gift.Stocktaking();

        /// <summary>
        /// Public for the markup. It is filled only on the first GET.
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
                // actResultDesc stays null unless AdjustStock fills it, so an unknown act sends
                // ResponseError with no message.
                string actResultDesc = null;
                // act is matched case-sensitively here, unlike the edit list and step1, so only
                // "adjustStock" works.
                switch (act)
                {
                    case "adjustStock":
                        // AdjustStock always assigns actResultDesc, and it is empty on success, so
                        // the reply text comes from it.
                        actRet = AdjustStock(out actResultDesc);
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
                // The return keeps AJAX calls from reaching the rid check and data binding below.
                return;
            }
            //===========================================================================


            RID = context.GetIntFromQueryString("rid");
            // A rid of -1 is rejected here. Response.End stops the request, so nothing below runs
            // with that value.
            if (RID == -1)
            {
                //信息展示 - 请求参数有误
                Response.Write("参数rid的值无效！");
                Response.End();
            }

            //如果不是回送
            if (!this.Page.IsPostBack)
            {
                // The bill lookup and row binding run only on the first GET, not during
                // adjustStock calls.
                billInfo = stocktaking.GetStocktakingBillEntity(RID);
                if (billInfo == null || billInfo.RID == 0)
                {
                    //信息展示 - 未知的编号
                    Response.Write("该记录不存在或已删除！");
                    Response.End();
                }

                DataTable table = stocktaking.GetStocktakingBillItemDataList(1,int.MaxValue, "MasterID=" + RID.ToString(),"RID ASC");

                this.rpMain.DataSource = table;
                this.rpMain.DataBind();

                this.hfStockBillID.Value = RID.ToString();
            }
        }

        #endregion

        #region 调整库存


        /// <summary>
        /// 调整库存
        /// </summary>
        private bool AdjustStock(out string errorInfo)
        {
            // Starts empty, so a successful run returns an empty message.
            errorInfo = string.Empty;

            // stockBillID and adjustType come from the posted form, not from rid. A missing or
            // non-numeric id fails here with the parse message.
            PRINENOR.Modules.Membershop.Core.Business.Gift.Stocktaking instance = new PRINENOR.Modules.Membershop.Core.Business.Gift.Stocktaking();
            //===================================================================================================================================
            //--------------------------------------------------
            //数据赋值及校验-开始
            //--------------------------------------------------
            int stockBillID = 0;
            string adjustType = null;
            try
            {
                stockBillID = int.Parse(Request.Form["stockBillID"]);
                // adjustType goes to the business layer as posted. A missing field gives null.
                adjustType = Request.Form["adjustType"];
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            //--------------------------------------------------
            //数据赋值及校验-结束
            //--------------------------------------------------

            //--------------------------------------------------
            //执行处理-开始
            //--------------------------------------------------
            try
            {
                // The business call fills this with its reason when it refuses the adjustment.
                string resultDesc = null;
                // Employee, shop and system config from the base page go with the adjustment, so
                // it is recorded against the current user and shop.
                bool succeeded = instance.AdjustStock(stockBillID, adjustType, 
                    base.EmployeeID, base.EmployeeName, base.ShopCode, base.ShopName, base.SystemConfig, out resultDesc);
                // On false, the business layer's resultDesc becomes the message that ResponseError
                // sends.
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
                // An exception from the adjustment is reported with its message, so the request
                // still answers through ResponseError.
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
            //--------------------------------------------------
            //执行处理-结束
            //--------------------------------------------------
        }

        #endregion

        /// <summary>
        /// Marks differing or unparsable rows with CSS class rowStyle1 instead of the inline bold
        /// used on the print page.
        /// </summary>
        protected string SetRowStyle(string accountQuantity, string realQuantity)
        {
            bool isSame = true;
            try
            {
                // Compared as decimals, not strings: "8" and "8.00" count as equal and return "",
                // while "8" and "5" return the class.
                if (decimal.Parse(accountQuantity) != decimal.Parse(realQuantity))
                {
                    isSame = false;
                }
            }
            catch
            {
                isSame = false;
            }
            if (!isSame)
            {
                // The leading space lets the result go straight inside the row's opening tag.
                return " class='rowStyle1'";
            }
            else
            {
                return "";
            }
        }

    }
}
