/*
 * Shows each employee's commission totals for the current shop over a date range, sorted as the
 * user picks, and exports the same rows to Excel. On the first GET, Page_Load reads the criteria
 * from the query string, or uses defaults, and stores the dates in ViewState and the sort in the
 * inherited OrderBy. Searching, or changing the sort, redirects back to this page with a new query
 * string, so every new search starts again as a first load. Act reloads the rows through
 * LoadMainData when paging is requested and renders the repeater. LoadMainData and the Excel
 * export both read ViewState and OrderBy, so they see the same criteria.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Query;

namespace PRINENOR.Modules.Membershop.leaderquery
{
    /// <summary>
    /// Members such as IfSearch, OrderBy, ShopCode, BindData, result and context are not declared
    /// in this class, so they come from BasePage_EditList_NoFresh.
    /// </summary>
    public class employee_commision_list : PRINENOR.Modules.Membershop.WebBase.BasePage_EditList_NoFresh
    {
        /// <summary>
        /// Server controls matched by ID to the .aspx markup; ASP.NET fills these fields before
        /// Page_Load runs.
        /// </summary>
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected DropDownList ddlOrderBy;
        protected Button btnSearch;
        protected Repeater rpMain;

        /// <summary>
        /// 开始日期
        /// </summary>
        protected string BeginDate
        {
            // Returns the yyyy-MM-dd text kept in ViewState across postbacks. Page_Load sets it on
            // every first-load branch, so later reads find a value; reading it before any
            // assignment would throw on the null entry.
            get { return ViewState["BeginDate"].ToString(); }
            set { ViewState["BeginDate"] = value; }
        }

        /// <summary>
        /// 结束日期
        /// </summary>
        protected string EndDate
        {
            get { return ViewState["EndDate"].ToString(); }
            set { ViewState["EndDate"] = value; }
        }

        /// <summary>
        /// One query object per page instance, shared by LoadMainData and the export handler.
        /// </summary>
        Stat statObj = new Stat();

        /// <summary>
        /// All criteria are set only on the first GET. Postbacks such as paging or export rely on
        /// the values already in ViewState and OrderBy.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {            
            if (!Page.IsPostBack)//如果是第一次加载该页
            {
                this.IfSearch = true;
                // Default sort, kept unless the query string supplies an orderby that matches an
                // item in ddlOrderBy.
                this.OrderBy = "Employee_Code ASC";

                #region 处理查询条件

                // A missing issearch means a direct visit. btnSearch_Click always appends
                // issearch=1, so a redirect from a search takes the else branch.
                if (Request.QueryString["issearch"] == null)//如果没有出现“issearch”参数，则进行默认值赋值
                {
                    DateTime todayFirstDay = DateTime.Today;
                    // Builds the first day of the current month; for example, a visit on the 17th
                    // gives a begin date of the 1st of that month.
                    DateTime dtmBeginDateDefault = new DateTime(todayFirstDay.Year, todayFirstDay.Month, 1);//当月初
                    DateTime dtmEndDateDefault = DateTime.Today;

                    //设置默认值
                    this.txtBeginDate.Text = this.BeginDate = dtmBeginDateDefault.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // Invariant culture keeps the yyyy-MM-dd text independent of the server
                    // culture, so DateTime.Parse in LoadMainData can read it back.
                    this.txtEndDate.Text = this.EndDate = dtmEndDateDefault.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                }
                else //如果出现了“issearch”参数
                {
                    #region 如果指定了“开始日期”参数
                    string strBeginDate = Request.QueryString["begindate"];
                    // A missing or invalid begindate leaves the text box as it is but stores
                    // 1900-01-01, so the query has no practical lower limit.
                    if (!String.IsNullOrEmpty(strBeginDate) && DataValidator.IsDateTime(strBeginDate))
                    {
                        this.txtBeginDate.Text = strBeginDate;
                        this.BeginDate = strBeginDate;
                    }
                    else
                    {
                        this.BeginDate = "1900-01-01";
                    }
                    #endregion

                    #region 如果指定了“结束日期”参数
                    string strEndDate = Request.QueryString["enddate"];
                    // A missing or invalid enddate falls back to today in ViewState, and the text
                    // box is left as it is.
                    if (!String.IsNullOrEmpty(strEndDate) && DataValidator.IsDateTime(strEndDate))
                    {
                        this.txtEndDate.Text = strEndDate;
                        this.EndDate = strEndDate;
                    }
                    else
                    {
                        this.EndDate = DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    #endregion
                    
                    #region 快捷日期范围

                    // daterule only restores the dropdown selection; it does not change the dates
                    // stored above.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!String.IsNullOrEmpty(dateRule))
                    {
                        try{
                            this.ddlDateRule.ClearSelection();
                            // FindByValue returns null for an unknown value, so setting Selected
                            // throws; the empty catch then leaves the list with nothing selected
                            // after ClearSelection.
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }catch{}
                    }

                    #endregion

                    #region 绑定“排序方法”

                    string strOrderBy = context.GetStringFromQueryString("orderby");//排序属性

                    // After filtering, the value is accepted only if it equals an existing
                    // ddlOrderBy item value, which limits the sort to the listed choices.
                    strOrderBy = SecurityHelper.FiltrateSqlInjectionCharacters(strOrderBy);

                    if (!String.IsNullOrEmpty(strOrderBy) && this.ddlOrderBy.Items.FindByValue(strOrderBy) != null)
                    {
                        // Item values separate the column and the direction with '|'; for example,
                        // a value such as Employee_Code|DESC becomes Employee_Code DESC in
                        // OrderBy.
                        this.OrderBy = strOrderBy.Replace("|", " ");

                        //绑定“排序方法”
                        try
                        {
                            this.ddlOrderBy.ClearSelection();
                            this.ddlOrderBy.Items.FindByValue(strOrderBy).Selected = true;
                        }
                        catch { }
                    }
                    #endregion

                }


                #endregion



            }
        }

        /// <summary>
        /// 绑定主数据
        /// </summary>
        private bool LoadMainData()
        {
            bool retbool = false;
            try
            {
                DateTime dtmBeginDate = DateTime.Parse(this.BeginDate);
                // Passes midnight after the chosen end day to the query; for example, an end of
                // the 15th becomes the start of the 16th.
                DateTime dtmEndDate = DateTime.Parse(this.EndDate).AddDays(1);
                

                // The sort text in OrderBy is handed to the query together with the shop and the
                // date range; BindData then fills the repeater.
                System.Data.DataTable dtbSummary = statObj.GetEmployeeCommisionDataList(ShopCode, dtmBeginDate, dtmEndDate,this.OrderBy);//查询符合条件的员工提成列表
                this.BindData(dtbSummary);

                retbool = true;
            }
            catch (Exception ex)
            {
                // Any failure, including a date that cannot be parsed, is reported through result
                // instead of being thrown, and false tells Act to skip rendering.
                this.result = "绑定数据时发生异常：" + ex.Message;
                retbool = false;
            }

            return retbool;
        }
        /// <summary>
        /// For paging actions, reloads the whole list from the stored criteria and puts the
        /// rendered rpMain markup into result. Other actions expect customArg in the form
        /// ids$param: without a '$', index [1] throws.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //翻页
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (!LoadMainData()) return;

                result = (new PRINENOR.Utils.Control()).RenderControl(rpMain);
                return;
            }

            //将其他参数拆分为具体
            string param1 = customArg.Split(new char[] { '$' })[1];
            string ids = customArg.Split(new char[] { '$' })[0];

            if (ids.Length == 0)//如果参数[ids]的长度为0
            {
                // Response.End stops the request here by raising ThreadAbortException, so the
                // split below runs only when ids is non-empty.
                Response.Write("ERROR|参数[ids]的长度为0!"); Response.End();
            }
            string[] strIDs = ids.Split(new char[] { ',' });
        }

        #region lbnExportToExcel_Click 导出为 Excel
        /// <summary>
        /// Runs the same query as LoadMainData, with the same date handling and OrderBy, and writes
        /// a one-sheet workbook named after the table.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            DateTime dtmBeginDate = DateTime.Parse(this.BeginDate);
            DateTime dtmEndDate = DateTime.Parse(this.EndDate).AddDays(1);
            string orderby = this.OrderBy;

            System.Data.DataTable dataSource = statObj.GetEmployeeCommisionDataList(ShopCode, dtmBeginDate, dtmEndDate,orderby);

            System.Data.DataTable dtbExcel = new System.Data.DataTable();//用来表示 工作簿 的表
            dtbExcel.TableName = "员工提成";
            List<System.Data.DataColumn> lstColumns = new List<System.Data.DataColumn>();
            lstColumns.Add(new System.Data.DataColumn() { ColumnName = "Employee_Code", Caption = "员工编号" });
            lstColumns.Add(new System.Data.DataColumn() { ColumnName = "Employee_Name", Caption = "员工姓名" });
            lstColumns.Add(new System.Data.DataColumn() { ColumnName = "Total_Consume_Amount", Caption = "顾客消费总额" });
            lstColumns.Add(new System.Data.DataColumn() { ColumnName = "Total_Commision_Amount", Caption = "提成总额" });

            foreach (System.Data.DataColumn t in lstColumns)
            {
                System.Data.DataColumn column = new System.Data.DataColumn();
                column.ColumnName = t.ColumnName;
                // The template columns set no DataType, so it stays at the DataColumn default of
                // string, and every exported cell is stored as text.
                column.DataType = t.DataType;
                column.Caption = t.Caption;
                dtbExcel.Columns.Add(column);
            }

            foreach (System.Data.DataRow o in dataSource.Rows)
            {
                System.Data.DataRow newRow = dtbExcel.NewRow();
                foreach (System.Data.DataColumn columns in dtbExcel.Columns)
                {
                    // Copies only the four template columns by name. The source table must contain
                    // each of them, or the indexer throws.
                    newRow[columns.ColumnName] = o[columns.ColumnName];
                }

                dtbExcel.Rows.Add(newRow);
            }
            List<System.Data.DataTable> data = new List<System.Data.DataTable>();
            data.Add(dtbExcel);
            // The list holds exactly one table, dtbExcel, which becomes the only sheet.
            ExcelHelper.ExportToExcel_AspNet(dtbExcel.TableName, data, "");
        }
        #endregion lbnExportToExcel_Click 导出为 Excel 结束

        #region btnSearch_Click 搜索查询
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string dateRule = ddlDateRule.SelectedValue;
            string strBeginDate = this.txtBeginDate.Text.Trim();
            string strEndDate = this.txtEndDate.Text.Trim();
            string strOrderBy = this.ddlOrderBy.SelectedValue;

            // The criteria go into the URL exactly as typed or selected; Page_Load checks them
            // again on the redirected request.
            string querystring = "begindate=" + strBeginDate + "&enddate=" + strEndDate + "&daterule=" + dateRule + "&orderby=" + strOrderBy + "&issearch=1";
            // endResponse true ends this request, so nothing after the redirect runs and the new
            // GET rebuilds the page.
            Page.Response.Redirect(Request.CurrentExecutionFilePath + "?" + querystring, true);
        }

        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reuses the search redirect, so a new sort order is applied together with whatever
            // dates are currently in the boxes.
            this.btnSearch_Click(sender, e);
        }
        #endregion

        /// <summary>
        /// 用于多记录编辑时绑定数据的主记录数据控件
        /// </summary>
        protected override Repeater RpMainData
        {
            // Hands rpMain to the base page as the repeater that holds the edited records.
            get { return rpMain; }
        }



    }
}
