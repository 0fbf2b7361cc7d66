/*
 * Lists, for one supplier, the goods it supplied to the current shop in a date range, with
 * quantity and amount per item, and exports the same rows to Excel. Page_Load runs only on a first
 * GET and turns the query string into SqlCondition and OrderBy. The search button and the order
 * dropdown post back only to redirect here with a new query string, so every search is again a
 * first load. Paging requests reach Act, which calls LoadMainData with that shared SqlCondition
 * and OrderBy, stores the row count and total, and renders rpMain.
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
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.Modules.Membershop.Core.Business.Query;

//——————————————————————————————————————————————————————————————————————
// 功能说明：单供应商供货商品分析
//——————————————————————————————————————————————————————————————————————
namespace PRINENOR.Modules.Membershop.goods.query
{
    public partial class chargeitem_supplier_provideitems : PRINENOR.Modules.Membershop.WebBase.BasePage_EditList_NoFresh
    {
        
        //——————————————————————————————————————————————————————————————————————
        // 属性
        //——————————————————————————————————————————————————————————————————————
        Stat statObj = new Stat();

        /// <summary>
        /// 供货商品总金额
        /// </summary>
        public decimal TotalAmount
        {
            get
            {
                // Convert.ToDecimal returns 0 for a missing ViewState entry, so the total reads 0
                // until LoadMainData finds rows.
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
            // The filter is built only on a non-postback request; btnSearch_Click redirects
            // instead of posting back, so every new search passes through here.
            if (!Page.IsPostBack)
            {
                IfSearch = false;
                // Every query is limited to the current shop, and further conditions are appended
                // with AND.
                SqlCondition = string.Concat("Shop_Code='", ShopCode, "'");
                OrderBy = "TotalAmount DESC";

                // With no issearch parameter the page was opened directly, since btnSearch_Click
                // always adds issearch=1.
                if (Request.QueryString["issearch"] == null)
                {
                    // The default range runs from the first day of the current month to today, and
                    // both dates are shown in the boxes.
                    DateTime begindate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                    DateTime enddate = DateTime.Today;
                    txtBeginDate.Text = begindate.ToString("yyyy-MM-dd");
                    txtEndDate.Text = enddate.ToString("yyyy-MM-dd");

                    // Invariant culture keeps digits and separators fixed whatever the server
                    // culture, because this text goes straight into the SQL.
                    string startDateString = begindate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The upper bound is the day after the end date, compared with <, so records
                    // at any time on the end date count; an end date of the 15th gives a bound of
                    // the 16th.
                    string endDateString = enddate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Check_Date>='" + startDateString + "' AND Check_Date<'" + endDateString + "'";
                    // The always-false 1<0 makes the first, unfiltered view return no rows until a
                    // search is run.
                    SqlCondition += " AND 1<0";
                }
                else
                {
                    //单个供应商查询条件
                    string supplierCodeOnly = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["supplierCode"]);
                    // An empty or missing supplierCode adds no supplier condition.
                    if (!string.IsNullOrEmpty(supplierCodeOnly))
                    {
                        SupplierInfo siInfo = Supplier.GetEntity(supplierCodeOnly);
                        if (siInfo == null || string.IsNullOrEmpty(siInfo.Supplier_Code))
                        {
                            Response.Write("该供应商不存在或已经删除!");
                            // Response.End stops the request by throwing ThreadAbortException, so
                            // the lines below never run with a null siInfo.
                            Response.End();
                        }

                        // Quotes are doubled so that any quote in the code stays inside the SQL
                        // string literal.
                        SqlCondition += " AND (Supplier_Code='" + supplierCodeOnly.Replace("'", "''") + "')";
                        // The hidden field holds the code and the textbox the name, so the next
                        // btnSearch_Click sends the same supplier back in the query string.
                        this.txtSupplierName_hiddenValue.Value = supplierCodeOnly;
                        this.txtSupplierName.Text = siInfo.Supplier_Name;
                    }
                    //日期范围条件
                    string startDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(startDate) && DataValidator.IsDateTime(startDate))
                    {
                        // Only values that pass DataValidator.IsDateTime are used; the start bound
                        // keeps its time part down to seconds.
                        string startDateString = DateTime.Parse(startDate).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        // IfSearch becomes true only when a valid date bound is added; a supplier
                        // filter alone leaves it false.
                        IfSearch = true;
                        SqlCondition += " AND Check_Date>='" + startDateString + "'";
                        txtBeginDate.Text = startDate;
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end date again becomes an exclusive bound on the following day, as
                        // in the default range.
                        string endDateString = DateTime.Parse(endDate).AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        IfSearch = true;
                        SqlCondition += " AND Check_Date<'" + endDateString + "'";
                        txtEndDate.Text = endDate;
                    }
                    // daterule only restores the dropdown selection and adds nothing to
                    // SqlCondition.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            // FindByValue returns null for an unknown value; the empty catch
                            // swallows the resulting exception and leaves the list cleared.
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }

                    //排序
                    string orderby = context.GetStringFromQueryString("orderby");
                    orderby = SecurityHelper.FiltrateSqlInjectionCharacters(orderby);
                    // The order value is taken only if it matches an item of ddlOrderBy; otherwise
                    // TotalAmount DESC stays.
                    if (!string.IsNullOrEmpty(orderby) && this.ddlOrderBy.Items.FindByValue(orderby) != null)
                    {
                        // Dropdown values separate column and direction with '|', which becomes a
                        // space: a value TotalQuantity|ASC would give TotalQuantity ASC.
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
                // The full filtered result is fetched on each call and handed to BindData, even
                // when it is empty or null.
                DataTable dt = statObj.GetChargeItemSupplierProvideItemsDataList(SqlCondition, OrderBy);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Count and total are updated only when rows exist; with no rows the values
                    // stored earlier stay.
                    RdCnt = dt.Rows.Count;
                    // Compute sums TotalAmount over all rows; a DBNull sum makes the conversion
                    // throw, which the catch below reports.
                    TotalAmount = Convert.ToDecimal(dt.Compute("SUM(TotalAmount)", ""));
                }
                this.BindData(dt);
                return true;
            }
            catch (Exception error)
            {
                // Any failure becomes a message in result plus false, so Act returns without
                // rendering.
                result = "绑定数据时发生异常：" + error.Message;
                return false;
            }
        }


        protected override void Act(string actName, string customArg, string pageIndex)
        {
            switch (actName)
            {
                // Both paging actions reload the whole data set and put the rendered HTML of
                // rpMain in result.
                case "PageTo":
                case "CompletePageTo":
                    {//分页

                        if (!LoadMainData()) return;
                        result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                    }
                    break;
                default:
                    {
                        // Other actions expect customArg as ids$command; without a '$' the lookup
                        // of index 1 throws, and an empty ids part writes an ERROR| reply and ends
                        // the request.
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
            // The export reruns the query with the current SqlCondition and OrderBy, so the file
            // matches the filtered list.
            DataTable dtc = statObj.GetChargeItemSupplierProvideItemsDataList(SqlCondition, OrderBy);
            DataTable dt = new DataTable();
            dt.TableName = "单供应商供货分析 ";

            // Only these four columns are exported, with captions as headers; each name must exist
            // in the query result or the copy below throws.
            List<DataColumn> columnlist = new List<DataColumn>();
            columnlist.Add(new DataColumn() { ColumnName = "Item_Code", Caption = "商品编码" });
            columnlist.Add(new DataColumn() { ColumnName = "Item_Name", Caption = "商品名称" });
            columnlist.Add(new DataColumn() { ColumnName = "TotalQuantity", Caption = "供货数量" });
            columnlist.Add(new DataColumn() { ColumnName = "TotalAmount", Caption = "供货金额" });

            foreach (DataColumn dc in columnlist)
            {
                DataColumn newdc = new DataColumn();
                newdc.ColumnName = dc.ColumnName;
                // A new DataColumn defaults to string, so quantities and amounts are stored as
                // text in the exported table.
                newdc.DataType = dc.DataType;
                newdc.Caption = dc.Caption;
                dt.Columns.Add(newdc);
            }

            foreach (DataRow dr_old in dtc.Rows)
            {
                DataRow dr_new = dt.NewRow();
                foreach (DataColumn dc in dt.Columns)
                {
                    // Values are copied by column name, row for row, keeping the query order.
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
            string supplierCode = txtSupplierName_hiddenValue.Value;
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();
            string orderBy = ddlOrderBy.SelectedValue;

            // The whole search travels in the query string, and issearch=1 sends Page_Load into
            // its search branch.
            string querystring = "supplierCode=" + supplierCode + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&orderby=" + orderBy + "&issearch=1";
            // Passing true ends the current request, so nothing after the redirect runs.
            Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + querystring, true);
        }


        //——————————————————————————————————————————————————————————————————————
        // ddlOrderBy_SelectedIndexChanged
        //——————————————————————————————————————————————————————————————————————
        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A sort change reruns the search redirect with the newly selected value.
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
                // Exposes rpMain to the base page through the property it declares.
                return this.rpMain;
            }
        }
    }
}
