/*
 * Lets a user enter the counted (real) quantity for every item of one stocktaking bill and then
 * complete the bill. A normal request with rid checks the bill's status and binds all of its
 * items. The form then calls back with act=save or act=finishfill; these calls skip the rid checks
 * and answer through ResponseOk or ResponseError. FinishFill runs Save first and then finishes the
 * bill whose ID was written into hfStockBillID on the first render, because act requests never
 * read rid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Business.Gift;

namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_stocktaking_fillresult : BasePage_Edit
    {
        Stocktaking stocktaking = new Stocktaking();
        public StocktakingBillInfo billInfo;
        private int RID;

        

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = this.Request.QueryString["act"];
            // An act request is handled and returned before rid is read, so it needs no rid in the
            // query string.
            if (!string.IsNullOrEmpty(act))
            {
                bool result = false;
                string errorInfo = null;
                switch (act)
                {
                    case "save":
                        result = this.Save(out errorInfo);
                        break;
                    case "finishfill":
                        result = this.FinishFill(out errorInfo);
                        break;
                }
                if (result)
                {
                    this.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;

                    }
                    this.ResponseError(errorInfo);
                }
                return;
            }

            this.RID = this.context.GetIntFromQueryString("rid");
            if (this.RID == -1)
            {
                Response.Write("参数rid的值无效！");
                Response.End();
            }

            if (!this.Page.IsPostBack)
            {
                this.billInfo = this.stocktaking.GetStocktakingBillEntity(this.RID);
                if (this.billInfo == null || this.billInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已删除！");
                    Response.End();
                }

                // Status holds the enum's integer as text, so each check compares against that
                // string. Only bills past NotBegin can take results: finished bills are redirected
                // to the result page, and canceled bills are refused.
                if (this.billInfo.Status == ((int)Core.Enums.StockManage.StocktakingBillStatus.NotBegin).ToString("d"))
                {
                    Response.Write("盘点单尚未创建完毕，暂不能录入盘点结果！");
                    Response.End();
                    return;
                }
                if (this.billInfo.Status == ((int)Core.Enums.StockManage.StocktakingBillStatus.Finished).ToString("d"))
                {
                    Response.Redirect("gift_stocktaking_result.aspx?rid=" + this.RID.ToString());
                    return;
                }
                if (this.billInfo.Status == ((int)Core.Enums.StockManage.StocktakingBillStatus.Canceled).ToString("d"))
                {
                    Response.Write("盘点单已作废，不能录入盘点结果！");
                    Response.End();
                    return;
                }

        
                // Page 1 with int.MaxValue as the page size loads every item of the bill into one
                // list.
                DataTable dt = this.stocktaking.GetStocktakingBillItemDataList(1, int.MaxValue, "MasterID=" + this.RID.ToString(), "RID ASC");
                this.rpMain.DataSource = dt;
                this.rpMain.DataBind();

                // Puts the bill ID into the form so that a later finishfill post can read it back.
                this.hfStockBillID.Value = this.RID.ToString();
            }
        }

        private bool Save(out string errorInfo)
        {
            errorInfo = string.Empty;
            try
            {
                // Each of these field names repeats once per item row, and the posted value
                // arrives as the row values joined by commas. Index i of the three arrays
                // therefore refers to the same row.
                string ids = this.Request.Form["txtKeyID"];
                string rowNos = this.Request.Form["txtRowNo"];
                string realQuantitys = this.Request.Form["txtRealQuantity"];
                string[] a_Ids = ids.Split(new char[] { ',' });
                string[] a_RowNos = rowNos.Split(new char[] { ',' });
                string[] a_RealQuantitys = realQuantitys.Split(new char[] { ',' });
                
                if (a_Ids.Length > 0)
                {
                    for (int i = 0; i < a_Ids.Length; i++)
                    {
                        string id = a_Ids[i];
                        decimal realQuantity = 0.0m;
                        string rowNo = a_RowNos[i];
                        // Items are updated one at a time, and the loop stops at the first bad
                        // row, so earlier rows stay saved. Example: for txtRealQuantity "5,,3" the
                        // first item is saved, and then the row number in txtRowNo's second entry
                        // is reported as not filled in.
                        if (string.IsNullOrEmpty(a_RealQuantitys[i]))
                        {
                            errorInfo = "第 " + rowNo + " 行，未填写实存数量！";
                            return false;
                        }
                        try
                        {
                            realQuantity = decimal.Parse(a_RealQuantitys[i]);
                        }
                        catch
                        {
                            errorInfo = "第 " + rowNo + " 行，实存数量格式不正确！";
                            return false;
                        }

                        // A missing form field makes Split throw, and a non-numeric ID makes
                        // int.Parse throw; the outer catch turns either into an error message.
                        if (!this.stocktaking.UpdateStocktakingBillItemRealQuantity(int.Parse(id), realQuantity))
                        {
                            errorInfo = "第 " + rowNo + " 行，保存实存数量失败！";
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

        private bool FinishFill(out string errorInfo)
        {
            errorInfo = string.Empty;
            // Counts are saved before the bill is finished. If saving fails, Save's message is
            // replaced by a generic one and FinishStocktaking is not called.
            bool ifSave = this.Save(out errorInfo);
            if (!ifSave)
            {
                errorInfo = "保存失败！";
                return false;
            }

            Stocktaking stocktaking = new Stocktaking();
            // The ID comes from the hidden field posted with the form, not from the query string.
            int stockBillID = int.Parse(this.Request.Form["hfStockBillID"]);
            try
            {
                string _errorInfo = null;
                bool result = stocktaking.FinishStocktaking(stockBillID, out _errorInfo);
                if (result)
                {
                    return true;
                }
                else
                {
                    errorInfo = _errorInfo;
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
        /// Returns a class attribute for rows whose counted quantity differs from the book
        /// quantity. An empty realQuantity (not yet entered) gets no style, and values that fail to
        /// parse count as different. Example: "10" and "10.00" parse to equal decimals and return
        /// "", while "10" and "8" return " class='rowStyle1'".
        /// </summary>
        protected string SetRowStyle(string accountQuantity, string realQuantity)
        {
            bool isConsist = true;
            if (string.IsNullOrEmpty(realQuantity))
            {
                return "";
            }
            try
            {
                if(decimal.Parse(accountQuantity)!=decimal.Parse(realQuantity))
                {
                    isConsist = false;
                }
            }
            catch
            {
                isConsist = false;
            }
            if (!isConsist)
            {
                return " class='rowStyle1'";
            }
            else
            {
                return "";
            }
        }
    }
}
