/*
 * Sums, per supplier, the quantity and amount of goods supplied to the current shop in a date
 * range, and exports the same rows to Excel. Page_Load builds SqlCondition and OrderBy from the
 * query string only on a first GET; searching and re-sorting redirect back here with new
 * parameters instead of posting back. Paging requests reach Act, which runs LoadMainData with that
 * shared filter and order, stores the row count and both totals in ViewState, and renders rpMain.
 * The Excel handler reuses the same query and copies four columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.Membershop.Core.Business.Query;

//——————————————————————————————————————————————————————————————————————
// 功能说明：供应商供货汇总查询
//——————————————————————————————————————————————————————————————————————
namespace PRINENOR.Modules.Membershop.goods.query
{
    public partial class chargeitem_supplier_providesummary : PRINENOR.Modules.Membershop.WebBase.BasePage_EditList_NoFresh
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
                // Convert.ToDecimal turns a missing ViewState entry into 0, so both totals read 0
                // until LoadMainData finds rows.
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
                // Every query is tied to the current shop; the date conditions below are appended
                // with AND.
                SqlCondition = string.Concat("Shop_Code='", ShopCode, "'");
                OrderBy = "TotalAmount DESC";

                #region 非lucenq查询
                // No issearch parameter means a direct visit, because btnSearch_Click always sends
                // issearch=1.
                if (Request.QueryString["issearch"] == null)
                {
                    // The default range is from the first of the current month to today, and
                    // unlike the per-item pages it is not blocked, so the current month shows at
                    // once.
                    DateTime begindate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                    DateTime enddate = DateTime.Today;
                    txtBeginDate.Text = begindate.ToString("yyyy-MM-dd");
                    txtEndDate.Text = enddate.ToString("yyyy-MM-dd");

                    string startDateString = begindate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The end bound is the next day, compared with <, so the whole end date
                    // counts: an end date of the 15th becomes Check_Date before the 16th.
                    string endDateString = enddate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Check_Date>='" + startDateString + "' AND Check_Date<'" + endDateString + "'";
                }
                else
                {//日期范围
                    string startDate = Request.QueryString["begindate"];
                    // A begindate that is empty or fails DataValidator.IsDateTime adds no lower
                    // bound; a valid one keeps its time part down to seconds.
                    if (!string.IsNullOrEmpty(startDate) && DataValidator.IsDateTime(startDate))
                    {
                        string startDateString = DateTime.Parse(startDate).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        // IfSearch turns true only when at least one valid date bound has been
                        // added.
                        IfSearch = true;
                        SqlCondition += " AND Check_Date>='" + startDateString + "'";
                        txtBeginDate.Text = startDate;
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end date follows the same next-day exclusive rule as the default
                        // range.
                        string endDateString = DateTime.Parse(endDate).AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        IfSearch = true;
                        SqlCondition += " AND Check_Date<'" + endDateString + "'";
                        txtEndDate.Text = endDate;
                    }
                    // daterule only restores the dropdown selection; it never changes
                    // SqlCondition.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            // An unknown value makes FindByValue return null; the empty catch
                            // swallows the exception and the list stays cleared.
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }

                    //排序
                    string orderby = context.GetStringFromQueryString("orderby");
                    orderby = SecurityHelper.FiltrateSqlInjectionCharacters(orderby);
                    // Only a value that is an item of ddlOrderBy replaces the default TotalAmount
                    // DESC, so the sort can only be one of the listed choices.
                    if (!string.IsNullOrEmpty(orderby) && this.ddlOrderBy.Items.FindByValue(orderby) != null)
                    {
                        // '|' in the item value becomes a space, turning a value of the form
                        // Column|DIRECTION into an ORDER BY clause.
                        OrderBy = orderby.Replace("|", " ");
                        try
                        {
                            this.ddlOrderBy.ClearSelection();
                            this.ddlOrderBy.Items.FindByValue(orderby).Selected = true;
                        }
                        catch { }
                    }
                }
                #endregion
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
                // The whole filtered summary is fetched on each call and passed to BindData, even
                // when empty or null.
                DataTable dt = statObj.GetChargeItemSupplierProvideSummaryDataList(SqlCondition, OrderBy);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Count and totals are refreshed only when rows exist; with no rows the values
                    // stored earlier are kept.
                    RdCnt = dt.Rows.Count;
                    // Compute sums over all rows; a DBNull sum makes Convert.ToDecimal throw,
                    // which ends in the catch below.
                    TotalQuantity = Convert.ToDecimal(dt.Compute("SUM(TotalQuantity)", ""));
                    TotalAmount = Convert.ToDecimal(dt.Compute("SUM(TotalAmount)", ""));
                }
                this.BindData(dt);
                return true;
            }
            catch (Exception error)
            {
                // On any failure result holds the message and false tells Act to skip rendering.
                result = "绑定数据时发生异常：" + error.Message;
                return false;
            }
        }


        protected override void Act(string actName, string customArg, string pageIndex)
        {
            switch (actName)
            {
                // Both paging actions reload all data and put the rendered HTML of rpMain into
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
                        // Other actions expect customArg as ids$command; without a '$' the index 1
                        // lookup throws, and an empty ids part writes an ERROR| reply and ends the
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
            // Exporting reruns the summary query with the current filter and order, so the file
            // matches the list on screen.
            DataTable dtc = statObj.GetChargeItemSupplierProvideSummaryDataList(SqlCondition, OrderBy);
            DataTable dt = new DataTable();
            dt.TableName = "供应商供货汇总表 ";

            // Only these four columns are exported, captions serving as headers; each name must
            // exist in the query result or the row copy throws.
            List<DataColumn> columnlist = new List<DataColumn>();
            columnlist.Add(new DataColumn() { ColumnName = "Supplier_Code", Caption = "供应商代码" });
            columnlist.Add(new DataColumn() { ColumnName = "Supplier_Name", Caption = "供应商名称" });
            columnlist.Add(new DataColumn() { ColumnName = "TotalQuantity", Caption = "供货数量" });
            columnlist.Add(new DataColumn() { ColumnName = "TotalAmount", Caption = "供货金额" });

            foreach (DataColumn dc in columnlist)
            {
                DataColumn newdc = new DataColumn();
                newdc.ColumnName = dc.ColumnName;
                // The source DataColumn never had a DataType set, so it carries the default string
                // type and the copied numbers become text.
                newdc.DataType = dc.DataType;
                newdc.Caption = dc.Caption;
                dt.Columns.Add(newdc);
            }

            foreach (DataRow dr_old in dtc.Rows)
            {
                DataRow dr_new = dt.NewRow();
                foreach (DataColumn dc in dt.Columns)
                {
                    // Each value is copied by column name, preserving the row order of the query.
                    dr_new[dc.ColumnName] = dr_old[dc.ColumnName];
                }
                dt.Rows.Add(dr_new);
            }
            
            List<DataTable> dtlist = new List<DataTable>();
            dtlist.Add(dt);
            ExcelHelper.ExportToExcel_AspNet(dt.TableName, dtlist, "");

        }

        //——————————————————————————————————————————————————————————————————————
        // btnSearch_Click 单击“搜索”按钮
        //——————————————————————————————————————————————————————————————————————
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();
            string orderBy = ddlOrderBy.SelectedValue;

            // Every search parameter travels in the query string; issearch=1 makes Page_Load take
            // its search branch.
            string querystring = "begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&orderby=" + orderBy + "&issearch=1";
            // The true argument ends the current request once the redirect is issued.
            Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + querystring, true);
        }


        //——————————————————————————————————————————————————————————————————————
        // ddlOrderBy_SelectedIndexChanged
        //——————————————————————————————————————————————————————————————————————
        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the sort reruns the same search redirect with the new selection.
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
                // Supplies rpMain to the base page through its overridable RpMainData property.
                return this.rpMain;
            }
        }
    }
}
