/*
 * Records the counted quantities of every item in one stocktaking bill and finishes the count.
 * With an act query value the page works as an endpoint. "save" writes the posted quantities,
 * while "finishfill" saves and then calls FinishStocktaking; both answer through ResponseOk or
 * ResponseError. Without act, it checks the rid value and the bill's status, then binds all of the
 * bill's items. A finished bill is redirected to the result page, while a bill not yet begun or
 * one that is cancelled ends with a message. SetRowStyle returns a class attribute that flags rows
 * whose counted quantity differs from the book quantity.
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
    public partial class chargeitem_stocktaking_fillresult : BasePage_Edit
    {
        Core.Business.Goods.Stocktaking stocktaking = new Core.Business.Goods.Stocktaking();
        /// <summary>
        /// This is filled only on the first, non-act request. It stays null on postbacks and act
        /// requests.
        /// </summary>
        public Core.Models.Goods.StocktakingBillInfo billInfo = null;
        private int RID = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Act requests return before rid is read, so Save and FinishFill take everything from
            // the posted form.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool result = false;
                string errorInfo = null;
                // Any act value other than the two cases leaves result false and errorInfo null,
                // and that is passed to ResponseError.
                switch (act)
                {
                    case "save":
                        result = Save(out errorInfo);
                        break;
                    case "finishfill":
                        result = FinishFill(out errorInfo);
                        break;
                }

                if (result)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                        errorInfo = "未知的参数值：act=" + act;
                    ResponseError(errorInfo);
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
                // A returned entity whose RID is 0 is treated the same as no entity.
                if (billInfo == null || billInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已删除！");
                    Response.End();
                }
                // Status is a string, so each check compares it with the enum's integer value
                // written as text. For example, an enum value of 3 is compared as "3".
                if (billInfo.Status == ((int)PRINENOR.Modules.Membershop.Core.Enums.StockManage.StocktakingBillStatus.NotBegin).ToString())
                {
                    Response.Write("盘点单尚未创建完毕，暂不能录入盘点结果！");
                    Response.End();
                }
                else if (billInfo.Status == ((int)PRINENOR.Modules.Membershop.Core.Enums.StockManage.StocktakingBillStatus.Finished).ToString())
                {
                    // Once counting is finished, entry is replaced by the read-only result page
                    // for the same rid.
                    Response.Redirect("chargeitem_stocktaking_result.aspx?rid=" + RID);
                    return;
                }
                else if (billInfo.Status == ((int)PRINENOR.Modules.Membershop.Core.Enums.StockManage.StocktakingBillStatus.Canceled).ToString())
                {
                    Response.Write("盘点单已作废，不能录入盘点结果！");
                    Response.End();
                }

                // Asking for page 1 with a page size of int.MaxValue returns every item of the
                // bill at once, ordered by RID.
                DataTable itemList = stocktaking.GetStocktakingBillItemDataList(1, int.MaxValue, "MasterID=" + RID + "", "RID ASC");
                rpMain.DataSource = itemList;
                rpMain.DataBind();

                // FinishFill reads the bill id back from the form field of this name.
                hfStockBillID.Value = RID.ToString();
            }
        }

        /// <summary>
        /// Expects three parallel comma-separated form fields, where position i in each describes
        /// the same row. For example, txtKeyID "11,12", txtRowNo "1,2" and txtRealQuantity "5,3.5"
        /// set item 11 to 5 and item 12 to 3.5. The first bad row stops the loop, but rows before
        /// it have already been sent to UpdateStocktakingBillItemRealQuantity.
        /// </summary>
        private bool Save(out string errorInfo)
        {
            errorInfo = string.Empty;

            try
            {
                string txtKeyID = Request.Form["txtKeyID"];
                string txtRowNo = Request.Form["txtRowNo"];
                string txtRealQuantity = Request.Form["txtRealQuantity"];

                string[] keyId = txtKeyID.Split(',');
                string[] rowNo = txtRowNo.Split(',');
                string[] realQuantity = txtRealQuantity.Split(',');
                if (keyId.Length > 0)
                {
                    for (int i = 0; i < keyId.Length; i++)
                    {
                        string key = keyId[i];
                        decimal realQty = 0.0M;
                        string rowno = rowNo[i];

                        // Messages use the displayed row number from txtRowNo, not the array
                        // index.
                        if (string.IsNullOrEmpty(realQuantity[i]))
                        {
                            errorInfo = "第 " + rowno + " 行，未填写实存数量！";
                            return false;
                        }
                        try
                        {
                            // decimal.Parse uses the current culture. A parse failure is turned
                            // into a per-row format message.
                            realQty = decimal.Parse(realQuantity[i]);
                        }
                        catch
                        {
                            errorInfo = "第 " + rowno + " 行，实存数量格式不正确！";
                            return false;
                        }

                        // A non-numeric key makes int.Parse throw, and the outer catch handles it.
                        bool _result = stocktaking.UpdateStocktakingBillItemRealQuantity(int.Parse(key), realQty);
                        if (!_result)
                        {
                            errorInfo = "第 " + rowno + " 行，保存实存数量失败！";
                            return false;
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Saves first, so the latest quantities are stored before the bill is finished. On a save
        /// failure, Save's detailed message is replaced by a generic one.
        /// </summary>
        private bool FinishFill(out string errorInfo)
        {
            errorInfo = string.Empty;

            if (!Save(out errorInfo))
            {
                errorInfo = "保存失败！";
                return false;
            }

            Core.Business.Goods.Stocktaking bll = new Core.Business.Goods.Stocktaking();
            // This parse runs outside the try, so a missing or non-numeric hfStockBillID throws
            // out of the method.
            int stockBillID = int.Parse(Request.Form["hfStockBillID"]);
            try
            {
                string log = null;
                bool result = bll.FinishStocktaking(stockBillID, out log);
                if (result)
                {
                    return true;
                }
                else
                {
                    // On failure, the business layer's log text becomes the error shown to the
                    // user.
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
        /// An empty counted quantity means the row has not been entered yet, so it gets no style.
        /// Otherwise both values are compared as decimals, so "5" and "5.00" match. A value that
        /// cannot be parsed on either side counts as a mismatch and gets rowStyle1.
        /// </summary>
        protected string SetRowStyle(string accountQuantity, string realQuantity)
        {
            bool quantitiesMatch = true;
            if (string.IsNullOrEmpty(realQuantity))
                return "";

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
