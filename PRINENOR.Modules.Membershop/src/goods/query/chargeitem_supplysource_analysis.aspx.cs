/*
 * Shows, for one goods item, which suppliers delivered it to the current shop in a date range,
 * with quantity and amount per supplier, and exports the same rows to Excel. On a first GET,
 * Page_Load turns the query string into SqlCondition and OrderBy; the search button and the order
 * dropdown only redirect here with a new query string, so each search is a fresh first load.
 * Paging requests reach Act, which runs LoadMainData with the shared filter and order, keeps the
 * row count and both totals in ViewState, and renders rpMain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Query;

//——————————————————————————————————————————————————————————————————————
// 功能说明：商品供货渠道分析
//——————————————————————————————————————————————————————————————————————
namespace PRINENOR.Modules.Membershop.goods.query
{
    public partial class chargeitem_supplysource_analysis : PRINENOR.Modules.Membershop.WebBase.BasePage_EditList_NoFresh
    {
        //——————————————————————————————————————————————————————————————————————
        // 属性
        //——————————————————————————————————————————————————————————————————————
        Stat statObj = new Stat();

        /// <summary>
        /// 供货商品总数量
        /// </summary>
        public decimal TotalQuantity
        {
            get
            {
                // A missing ViewState entry converts to 0, so the totals read 0 until LoadMainData
                // has rows.
                return Convert.ToDecimal(this.ViewState["TotalQuantity"]);
            }
            set
            {
                this.ViewState["TotalQuantity"] = value;
            }
        }
        /// <summary>
        /// 供货商品总金额
        /// </summary>
        public decimal TotalAmount
        {
            get
            {
                return Convert.ToDecimal(this.ViewState["TotalAmount"]);
            }
            set
            {
                this.ViewState["TotalAmount"] = value;
            }
        }

        //——————————————————————————————————————————————————————————————————————
        // 事件
        //——————————————————————————————————————————————————————————————————————
        #region 事件处理过程

        //——————————————————————————————————————————————————————————————————————
        // Page_Load 事件
        //——————————————————————————————————————————————————————————————————————
        private void Page_Load(object sender, EventArgs e)
        {//第一次加载页面
            if (!Page.IsPostBack)
            {
                IfSearch = false;
                // All queries are restricted to the current shop; later conditions are appended
                // with AND.
                SqlCondition = string.Concat("Shop_Code='", ShopCode,"'");
                OrderBy = "TotalAmount DESC";

                // A request without issearch did not come from btnSearch_Click, which always adds
                // issearch=1.
                if (Request.QueryString["issearch"] == null)
                {
                    DateTime begindate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                    DateTime enddate = DateTime.Today;
                    txtBeginDate.Text = begindate.ToString("yyyy-MM-dd");
                    txtEndDate.Text = enddate.ToString("yyyy-MM-dd");

                    string startDateString = begindate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    string endDateString = enddate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The range is the first of this month up to, but excluding, the day after
                    // today, so all of today counts; e.g. today being the 15th gives Check_Date
                    // before the 16th.
                    SqlCondition += " AND Check_Date>='" + startDateString + "' AND Check_Date<'" + endDateString + "'";
                    // 1<0 is never true, so the first view returns no rows until an item is picked
                    // and a search is run.
                    SqlCondition += " AND 1<0";
                }
                else
                {
                    //商品查询条件
                    string itemCode = Request.QueryString["itemcode"];
                    // The code is filtered with SecurityHelper before it is used either in the
                    // entity lookup or in the SQL.
                    itemCode = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(itemCode);
                    if (!string.IsNullOrEmpty(itemCode))
                    {
                        var ciInfo = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItem.GetEntityByItemCode(itemCode);
                        // A RID of 0 is taken to mean that no such item exists.
                        if (ciInfo.RID == 0)
                        {
                            Response.Write("该项目不存在或已经删除!");
                            // Response.End throws ThreadAbortException, which ends the request, so
                            // the filter and controls below are not set for a missing item.
                            Response.End();
                        }

                        // Doubled quotes keep any remaining quote inside the SQL string literal.
                        SqlCondition += " AND (Item_Code='" + itemCode.Replace("'", "''") + "')";
                        // The hidden field stores the code and the textbox the name, so the next
                        // btnSearch_Click sends the same item back.
                        this.txtItemName_hiddenValue.Value = itemCode;
                        this.txtItemName.Text = ciInfo.Item_Name;
                    }
                    //日期范围条件
                    string startDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(startDate) && PRINENOR.Utils.DataValidator.IsDateTime(startDate))
                    {
                        // Only a begindate that passes DataValidator.IsDateTime adds a lower
                        // bound, which keeps its time down to seconds.
                        string startDateString = DateTime.Parse(startDate).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        // IfSearch is set only by a valid date; an item filter alone leaves it
                        // false.
                        IfSearch = true;
                        SqlCondition += " AND Check_Date>='" + startDateString + "'";
                        txtBeginDate.Text = startDate;
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && PRINENOR.Utils.DataValidator.IsDateTime(endDate))
                    {
                        // The end date becomes an exclusive bound one day later, like the default
                        // range.
                        string endDateString = DateTime.Parse(endDate).AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        IfSearch = true;
                        SqlCondition += " AND Check_Date<'" + endDateString + "'";
                        txtEndDate.Text = endDate;
                    }
                    // daterule only restores the dropdown selection and is not part of the SQL.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            // If the value is not in the list FindByValue returns null; the empty
                            // catch swallows the error and the list stays cleared.
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }

                    //排序
                    string orderby = context.GetStringFromQueryString("orderby");
                    orderby = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(orderby);
                    // The order value must match an item of ddlOrderBy, so only listed sorts can
                    // replace TotalAmount DESC.
                    if (!string.IsNullOrEmpty(orderby) && this.ddlOrderBy.Items.FindByValue(orderby) != null)
                    {
                        // '|' in the item value separates column and direction and becomes the
                        // space of the ORDER BY clause.
                        OrderBy = orderby.Replace("|", " ");
                        try
                        {
                            this.ddlOrderBy.ClearSelection();
                            this.ddlOrderBy.Items.FindByValue(orderby).Selected = true;
                        }
                        catch { }
                    }
                }
            }
        }
        #endregion




        //——————————————————————————————————————————————————————————————————————
        // 方法
        //——————————————————————————————————————————————————————————————————————
        #region 方法

        /// <summary>
        /// 加载主表数据
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                // The full filtered result is fetched on each call and handed to BindData, even if
                // empty or null.
                DataTable dt= statObj.GetChargeItemSupplierSourceDataList(SqlCondition, OrderBy);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Count and totals change only when rows exist; otherwise earlier stored
                    // values remain.
                    RdCnt = dt.Rows.Count;
                    // Compute sums each column over all rows; a DBNull sum makes the conversion
                    // throw into the catch.
                    TotalQuantity = Convert.ToDecimal(dt.Compute("SUM(TotalQuantity)", ""));
                    TotalAmount = Convert.ToDecimal(dt.Compute("SUM(TotalAmount)", ""));
                }
                this.BindData(dt);
                return true;
            }
            catch (Exception error)
            {
                // The message goes to result and false makes Act return without rendering.
                result = "绑定数据时发生异常：" + error.Message;
                return false;
            }
        }


        protected override void Act(string actName, string customArg, string pageIndex)
        {
            switch (actName)
            {
                // Both paging actions reload all rows and store the rendered HTML of rpMain in
                // result.
                case "PageTo":
                case "CompletePageTo":
                    {//分页

                        if (!LoadMainData()) return;
                        result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                    }
                    break;
                default:
                    {
                        // Other actions expect customArg as ids$command; without a '$' index 1
                        // throws, and an empty ids part writes an ERROR| reply and ends the
                        // request.
                        string command = customArg.Split('$')[1];
                        string ids = customArg.Split('$')[0];
                        if (ids.Length == 0)
                        {
                            Response.Write("ERROR|参数[ids]的长度为0!");
                            Response.End();
                        }
                        string[] idList = ids.Split(',');
                    }
                    break;
            }
        }

        //——————————————————————————————————————————————————————————————————————
        // lbnExportToExcel_Click 单击“导出到Excel”按钮
        //——————————————————————————————————————————————————————————————————————
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // The export reruns the same query with the current filter and order, so the file
            // matches the screen.
            DataTable dtc = statObj.GetChargeItemSupplierSourceDataList(SqlCondition, OrderBy);
            DataTable dt = new DataTable();
            dt.TableName = "商品供货渠道分析 ";

            // Just these four columns are exported, captions becoming headers; any name missing
            // from the query result makes the copy throw.
            List<DataColumn> columnlist = new List<DataColumn>();
            columnlist.Add(new DataColumn() { ColumnName = "Supplier_Code", Caption = "供应商代码" });
            columnlist.Add(new DataColumn() { ColumnName = "Supplier_Name", Caption = "供应商名称" });
            columnlist.Add(new DataColumn() { ColumnName = "TotalQuantity", Caption = "供货数量" });
            columnlist.Add(new DataColumn() { ColumnName = "TotalAmount", Caption = "供货金额" });

            foreach (DataColumn dc in columnlist)
            {
                DataColumn newdc = new DataColumn();
                newdc.ColumnName = dc.ColumnName;
                // No DataType was set on the source column, so the default string type is copied
                // and numbers are exported as text.
                newdc.DataType = dc.DataType;
                newdc.Caption = dc.Caption;
                dt.Columns.Add(newdc);
            }

            foreach (DataRow dr_old in dtc.Rows)
            {
                DataRow dr_new = dt.NewRow();
                foreach (DataColumn dc in dt.Columns)
                {
                    // Values are copied by column name, keeping the order of the query result.
                    dr_new[dc.ColumnName] = dr_old[dc.ColumnName];
                }
                dt.Rows.Add(dr_new);
            }

            List<DataTable> dtlist = new List<DataTable>();
            dtlist.Add(dt);
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(dt.TableName, dtlist, "");

        }

    
        //——————————————————————————————————————————————————————————————————————
        // btnSearch_Click 单击“搜索”按钮
        //——————————————————————————————————————————————————————————————————————
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string itemCode = this.txtItemName_hiddenValue.Value;
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();
            string orderBy = ddlOrderBy.SelectedValue;

            // The search is carried in the query string; issearch=1 makes Page_Load run its search
            // branch.
            string querystring = "itemcode=" + itemCode + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&orderby=" + orderBy + "&issearch=1";
            // With true the current request ends at the redirect.
            Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + querystring, true);
        }


        //——————————————————————————————————————————————————————————————————————
        // ddlOrderBy_SelectedIndexChanged
        //——————————————————————————————————————————————————————————————————————
        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A new sort choice simply reruns the search redirect.
            this.btnSearch_Click(sender, e);
        }
        #endregion




        //——————————————————————————————————————————————————————————————————————
        // 方法：呈现数据的控件
        //——————————————————————————————————————————————————————————————————————
        protected override Repeater RpMainData
        {
            get
            {
                // Hands rpMain to the base page through the RpMainData override.
                return this.rpMain;
            }
        }

    }
}
