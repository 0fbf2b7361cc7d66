/*
 * Lists, for the current shop, how many members each salesman brought in over a date range, with
 * paging, a grand total and Excel export. Page_Load builds a SQL filter and sort order on the
 * first request, either from a default current-month range or from query-string values.
 * btnSearch_Click and the order dropdown only redirect back to this page with those values, so
 * every search passes through Page_Load again. Act answers the base page's paging actions by
 * loading rows through Stat and rendering the repeater to HTML. The export handler reruns the same
 * query and reshapes the rows into a captioned table.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Query;
using System.Data;


using System.Data.SqlClient;
using System.Globalization;

namespace PRINENOR.Modules.Membershop.leaderquery
{ 
    public partial class employee_introducedmember_list : BasePage_EditList_NoFresh
{
	    /// <summary>
	    /// The paging load and the Excel export both query through this one Stat instance.
	    /// </summary>
	    private Stat statObj = new Stat();

        /// <summary>
        /// Sum of MemberCount over the loaded rows, kept in ViewState so it survives postbacks;
        /// Convert.ToInt32 turns a missing entry into 0.
        /// </summary>
        public int TotalCount
        {
            get { return Convert.ToInt32(ViewState["TotalCount"]); }
            set { ViewState["TotalCount"] = value; }
        }

        #region Page_Load

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Filter and sort are built only on the first request. Postbacks reuse them, and a new
            // search arrives as a fresh GET from btnSearch_Click.
            if (!Page.IsPostBack)
            {
                IfSearch = false;
                // Each later clause is appended with AND to this shop clause, so every added
                // condition only narrows the current shop's rows.
                SqlCondition = "Shop_Code='" + ShopCode + "'";
                OrderBy = "Salesman_Code ASC";
                // Without the issearch flag the page was opened directly, so it defaults to the
                // current month. On the 15th, for example, the range runs from the 1st up to, but
                // not including, the 16th.
                if (Request.QueryString["issearch"] == null)
                {
                    DateTime beginDt = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                    DateTime endDt = DateTime.Today;
                    txtBeginDate.Text = beginDt.ToString("yyyy-MM-dd");
                    txtEndDate.Text = endDt.ToString("yyyy-MM-dd");

                    //默认当前月份
                    string rangeBeginDt = beginDt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // The upper bound is the day after the end date, compared with a strict
                    // less-than, so records at any time on the end day itself are included.
                    string rangeEndDt = endDt.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition = SqlCondition + " AND Create_Date>='" + rangeBeginDt + "' AND Create_Date<'" + rangeEndDt + "'";
                }
                else
                {
                    //交易起始时间
                    string beginDt = Request.QueryString["begindate"];
                    // An absent or unparsable begindate adds no lower bound and leaves that side
                    // of the range open; the text box then shows the raw query value only when it
                    // passed the check.
                    if (!string.IsNullOrEmpty(beginDt) && DataValidator.IsDateTime(beginDt))
                    {
                        DateTime beginTime = System.DateTime.Parse(beginDt);
                        // Formatting with hours, minutes and seconds keeps any time given in the
                        // query string, whereas the end bound below is cut down to a date.
                        string rangeBeginDt = beginTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                        IfSearch = true;
                        SqlCondition = SqlCondition + " AND Create_Date>='" + rangeBeginDt + "'";
                        this.txtBeginDate.Text = beginDt;
                    }
                    //交易结束时间
                    string endDt = Request.QueryString["enddate"];
                    // This uses the same exclusive next-day bound as the default range: an enddate
                    // of the 15th stops before the 16th.
                    if (!string.IsNullOrEmpty(endDt) && DataValidator.IsDateTime(endDt))
                    {
                        DateTime endDay = System.DateTime.Parse(endDt);
                        string rangeEndDt = endDay.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        IfSearch = true;
                        SqlCondition = SqlCondition + " AND Create_Date<'" + rangeEndDt + "'";
                        this.txtEndDate.Text = endDt;
                    }

                    //日期规则
                    string dateRule = this.context.GetStringFromQueryString(("daterule"));
                    // daterule only restores the dropdown selection and adds nothing to
                    // SqlCondition. For an unknown value FindByValue returns null, the resulting
                    // exception is swallowed, and the dropdown is left cleared.
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }

                    string orderBy = this.context.GetStringFromQueryString(("orderby"));
                    orderBy = SecurityHelper.FiltrateSqlInjectionCharacters(orderBy);
                    // A sort value is used only if it matches an item in ddlOrderBy; otherwise the
                    // default Salesman_Code ASC stays. Item values separate column and direction
                    // with '|', so A|DESC becomes A DESC.
                    if (!string.IsNullOrEmpty(orderBy) && this.ddlOrderBy.Items.FindByValue(orderBy) != null)
                    {
                        //拼接成sql
                        OrderBy = orderBy.Replace("|", " ");

                        try
                        {
                            this.ddlOrderBy.ClearSelection();
                            this.ddlOrderBy.Items.FindByValue(orderBy).Selected = true;
                        }
                        catch { }
                    }
                }
            }
        }
        #endregion

        #region LoadMainData
        /// <summary>
        /// Fetches rows for the current filter and order, totals MemberCount and passes the table
        /// to BindData. It returns false with the exception message in result when any step throws.
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                //获取数据
                DataTable dtbData = statObj.GetEmployeeIntroducedMemberDataList(SqlCondition, OrderBy);
                if (dtbData != null && dtbData.Rows.Count > 0)
                {
                    // TotalCount is written only when rows come back, so an empty result leaves
                    // the previous value in ViewState.
                    TotalCount = Convert.ToInt32(dtbData.Compute("SUM(MemberCount)", ""));
                }
                BindData(dtbData);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 实现基类抽象方法

        /// <summary>
        /// 执行各种Action
        /// </summary>
        /// <param name="actName">操作Action的名称</param>
        /// <param name="customArg">附加的参数：以[$]分隔，前段为逗号分隔的ID列表，后段为随机数，用于防止Ajax绑定假死。</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Both paging actions reload the data, then place the repeater's rendered HTML in
            // result; a failed load leaves the error message there instead.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (!LoadMainData())
                {
                    return;
                }
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
            }
            else
            {
                //解析附加参数
                string[] customArgArr = customArg.Split(new char[] { '$' });
                // An argument with no '$' has no second element, so this index throws.
                string randomNum = customArgArr[1];
                string idsArg = customArgArr[0];
                #region 检查ID合法性
                // An empty id list writes an ERROR| message and ends the response, so the split
                // below is never reached in that case.
                if (idsArg.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                #endregion
                string[] ids = idsArg.Split(new char[] { ',' });
            }
        }
        #endregion

        /// <summary>
        /// Reruns the query with the filter and order built in Page_Load and keeps only three
        /// columns, each given a Chinese caption as header text. Every source row must contain
        /// those column names or the copy below throws.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //获取数据
            DataTable dtbData = statObj.GetEmployeeIntroducedMemberDataList(SqlCondition, OrderBy);
            //替换列名和导出列
            DataTable table = new DataTable();
            table.TableName = "员工发展会员统计表 ";
            List<DataColumn> replaceColumnNameList = new List<DataColumn>()
            {
                new DataColumn(){ColumnName ="Salesman_Code",Caption="员工编号"},
                new DataColumn(){ColumnName ="Salesman_Name",Caption="员工姓名"},
                new DataColumn(){ColumnName ="MemberCount",Caption="发展会员数量"},
            };
            // Fresh columns are added to the export table with ColumnName unchanged, so the
            // name-based copy below still finds the source values, while Caption carries the
            // header text.
            foreach (DataColumn column in replaceColumnNameList)
            {
                DataColumn newColumn = new DataColumn();
                newColumn.ColumnName = column.ColumnName;
                newColumn.DataType = column.DataType;
                newColumn.Caption = column.Caption;
                table.Columns.Add(newColumn);
            }
            // Values are copied by column name, so the export's column order follows the caption
            // list rather than the query's column order.
            foreach (DataRow dr in dtbData.Rows)
            {
                DataRow row = table.NewRow();
                foreach (DataColumn column in table.Columns)
                {
                    row[column.ColumnName] = dr[column.ColumnName];
                }
                table.Rows.Add(row);
            }

            List<DataTable> tables = new List<DataTable>();
            tables.Add(table);
            ExcelHelper.ExportToExcel_AspNet(table.TableName, tables, "");
        }
	
	    #region 查询搜索事件
        /// <summary>
        /// Turns the form inputs into query-string values and redirects to this page. Page_Load
        /// then rebuilds the filter from them, and the true argument ends this request at the
        /// redirect.
        /// </summary>
        public void btnSearch_Click(object sender, System.EventArgs e)
    	{
            //日期规则
            string dateRule = this.ddlDateRule.SelectedValue;
            //交易起始时间
            string dtBegin = this.txtBeginDate.Text.Trim();
            //交易结束时间
            string dtEnd = this.txtEndDate.Text.Trim();
            //排序规则
            string orderBy = this.ddlOrderBy.SelectedValue;

            // issearch=1 makes Page_Load read these values instead of falling back to the current
            // month.
            string args = "begindate=" + dtBegin + "&enddate=" + dtEnd + "&daterule=" + dateRule + "&orderby=" + orderBy + "&issearch=1";

            //重定向链接
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + args, true);
        }
        #endregion

        #region 排序改变事件
        /// <summary>
        /// Changing the order repeats the search, so the new order goes through the same redirect
        /// and dropdown check as a button click.
        /// </summary>
        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        #endregion
        /// <summary>
        /// Hands rpMain to the base page as its main data repeater.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }
	}
}
