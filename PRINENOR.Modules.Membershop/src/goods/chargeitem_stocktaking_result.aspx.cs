/*
 * Shows the outcome of a stocktaking bill and adjusts stock from it. An act=adjustStock request
 * works as an endpoint. It reads stockBillID and adjustType from the posted form and passes them
 * to Stocktaking.AdjustStock, together with the current employee, shop and SystemConfig from the
 * base page, then answers through ResponseOk or ResponseError. Without act, the page checks rid
 * and the bill's existence, then binds all items on the first request.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models;

using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_stocktaking_result : BasePage_Edit
    {
        Core.Business.Goods.Stocktaking stocktaking = new Core.Business.Goods.Stocktaking();

        public Core.Models.Goods.StocktakingBillInfo billInfo = null;
        private int RID = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Act requests return before rid is read. Any act value other than adjustStock ends in
            // ResponseError with a null message.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool result = false;
                string log = null;
                switch (act)
                {
                    case "adjustStock":
                        result = AdjustStock(out log);
                        break;
                }

                if (result)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                        log = "未知的参数值：act=" + act;
                    ResponseError(log);
                }
                return;
            }

            RID = context.GetIntFromQueryString("rid");
            if (RID == -1)
            {
                Response.Write("参数rid的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                billInfo = stocktaking.GetStocktakingBillEntity(RID);
                if (billInfo == null || billInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已删除！");
                    Response.End();
                }

                // Page 1 with a page size of int.MaxValue loads all of the bill's items.
                DataTable itemList = stocktaking.GetStocktakingBillItemDataList(1, int.MaxValue, "MasterID=" + RID + "", "RID ASC");
                rpMain.DataSource = itemList;
                rpMain.DataBind();

                // The bill id is written to hfStockBillID, but AdjustStock reads the form field
                // "stockBillID". The posted request has to supply that name.
                hfStockBillID.Value = RID.ToString();
            }
        }

        /// <summary>
        /// Runs in two phases. Form values that are missing or non-numeric are reported as a value
        /// assignment and validation failure. A false result from the business call returns its log
        /// as the error text.
        /// </summary>
        private bool AdjustStock(out string errorInfo)
        {
            errorInfo = string.Empty;

            Core.Business.Goods.Stocktaking bll = new Core.Business.Goods.Stocktaking();
            int stockBillID = 0;
            string adjustType = null;
            try
            {
                stockBillID = int.Parse(Request.Form["stockBillID"]);
                adjustType = Request.Form["adjustType"];
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string log = null;
                // The employee and shop identity of the current user are passed along with the
                // bill, so the business layer can attribute the stock adjustment.
                bool result = bll.AdjustStock(stockBillID, adjustType, base.EmployeeID, base.EmployeeName, base.ShopCode, base.ShopName, base.SystemConfig, out log);
                if (result)
                {
                    return true;
                }
                else
                {
                    errorInfo = log;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Both quantities are compared as decimals. Unlike the entry page there is no empty check,
        /// so an empty or unparsable value gets rowStyle1.
        /// </summary>
        protected string SetRowStyle(string accountQuantity, string realQuantity)
        {
            bool quantitiesMatch = true;
            try
            {
                if (decimal.Parse(accountQuantity) != decimal.Parse(realQuantity))
                    quantitiesMatch = false;
            }
            catch
            {
                quantitiesMatch = false;
            }

            if (!quantitiesMatch)
                return " class='rowStyle1'";
            else
                return "";
        }
    }
}
