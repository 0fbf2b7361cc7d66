/*
 * Lists member spending for the current shop over a date range, with paging, a total amount and
 * Excel export. Page_Load builds a SQL filter on chargeMaster.Operate_Date on the first request,
 * from a current-month default or from query-string values. The search button only redirects back
 * to this page with those values, so each search runs through Page_Load again. Act serves the base
 * page's paging actions by loading rows through Stat and rendering the repeater, and the export
 * handler reruns the same query into a captioned table.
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
    public partial class member_consumestat_list : BasePage_EditList_NoFresh
    {

        /// <summary>
        /// Both the paging load and the export query through this Stat instance.
        /// </summary>
        private Stat statObj = new Stat();

        /// <summary>
        /// Sum of ConsumeAmount over the loaded rows, held in ViewState across postbacks;
        /// Convert.ToDecimal reads a missing entry as 0.
        /// </summary>
        public decimal TotalAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }

        #region Page_Load

        private void Page_Load(object sender, System.EventArgs e)
        {
            // The filter is built only on the first request; later postbacks such as paging reuse
            // it.
            if (!Page.IsPostBack)
            {
                IfSearch = false;
                // Columns are qualified with chargeMaster, so the appended clauses must use the
                // same prefix to match the query Stat builds around this condition.
                SqlCondition = "chargeMaster.Shop_Code='" + ShopCode + "'";
                // Without issearch the range defaults to the current month: on the 15th it covers
                // the 1st up to, but not including, the 16th.
                if (Request.QueryString["issearch"] == null)
                {
                    DateTime beginDt = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                    DateTime endDt = DateTime.Today;
                    txtBeginDate.Text = beginDt.ToString("yyyy-MM-dd");
                    txtEndDate.Text = endDt.ToString("yyyy-MM-dd");

                    //默认当前月份
                    string rangeBeginDt = beginDt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // The end bound is the next day with a strict less-than, so charges made at
                    // any time on the end day are counted.
                    string rangeEndDt = endDt.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition = SqlCondition + " AND chargeMaster.Operate_Date>='" + rangeBeginDt + "' AND chargeMaster.Operate_Date<'" + rangeEndDt + "'";

                }
                else
                {
                    //交易起始时间
                    string beginDt = Request.QueryString["begindate"];
                    // A missing or invalid begindate leaves the range open at the start; a valid
                    // one keeps any time part because of the full time format below.
                    if (!string.IsNullOrEmpty(beginDt) && DataValidator.IsDateTime(beginDt))
                    {
                        DateTime beginTime = System.DateTime.Parse(beginDt);
                        string rangeBeginDt = beginTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                        IfSearch = true;
                        SqlCondition = SqlCondition + " AND chargeMaster.Operate_Date>='" + rangeBeginDt + "'";
                        this.txtBeginDate.Text = beginDt;
                    }
                    //交易结束时间
                    string endDt = Request.QueryString["enddate"];
                    // An enddate of the 15th becomes Operate_Date < the 16th, which covers the
                    // whole 15th.
                    if (!string.IsNullOrEmpty(endDt) && DataValidator.IsDateTime(endDt))
                    {
                        DateTime endDay = System.DateTime.Parse(endDt);
                        string rangeEndDt = endDay.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        IfSearch = true;
                        SqlCondition = SqlCondition + " AND chargeMaster.Operate_Date<'" + rangeEndDt + "'";
                        this.txtEndDate.Text = endDt;
                    }

                    //日期规则
                    string dateRule = this.context.GetStringFromQueryString(("daterule"));
                    // daterule only restores the dropdown and does not change the filter. An
                    // unknown value makes FindByValue return null, the exception is swallowed, and
                    // the dropdown is left cleared.
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                }
            }
        }
        #endregion

        #region LoadMainData
        /// <summary>
        /// Loads rows for the current filter, totals ConsumeAmount and binds the table. It returns
        /// false with the error text in result when anything throws.
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                //获取数据
				DataTable dtbData = statObj.GetMemberConsumeDataList(SqlCondition);
                if (dtbData !=null && dtbData.Rows.Count > 0)
                {
                    // The total is refreshed only when rows exist; an empty result keeps the
                    // previous ViewState value.
                    TotalAmount = Convert.ToDecimal(dtbData.Compute("SUM(ConsumeAmount)", ""));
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
            // Paging actions reload the data and return the repeater's rendered HTML in result.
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
                // customArg must contain a '$', or this second element does not exist and the
                // index throws.
                string randomNum = customArgArr[1];
                string idsArg = customArgArr[0];
                #region 检查ID合法性
                // An empty id list writes an ERROR| message and ends the response before the
                // split.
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
        /// Reruns the query with the current filter and exports six named columns under Chinese
        /// captions. Each source row must have all six column names or the copy throws.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //获取数据
            DataTable dtbData = statObj.GetMemberConsumeDataList(SqlCondition);
            //替换列名和导出列
            DataTable table = new DataTable();
            table.TableName = "会员消费统计表";
            List<DataColumn> replaceColumnNameList = new List<DataColumn>()
            {
                new DataColumn(){ColumnName ="MemberID",Caption="会员ID"},
                new DataColumn(){ColumnName ="Member_Name",Caption="会员姓名"},
                new DataColumn(){ColumnName ="MobileNo",Caption="手机号"},
                new DataColumn(){ColumnName ="ConsumeAmount",Caption="消费金额"},
                new DataColumn(){ColumnName ="Salesman_Code",Caption="客户经理编号"},
                new DataColumn(){ColumnName ="Salesman_Name",Caption="客户经理姓名"},
            };
            // New columns keep the query's column names so the name-based copy below finds the
            // values; Caption holds the header text.
            foreach (DataColumn column in replaceColumnNameList)
            {
                DataColumn newColumn = new DataColumn();
                newColumn.ColumnName = column.ColumnName;
                newColumn.DataType = column.DataType;
                newColumn.Caption = column.Caption;
                table.Columns.Add(newColumn);
            }
            // Cells are copied by name, so column order in the export follows the caption list.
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
        /// Packs the form inputs into the query string and redirects to this page, ending the
        /// current request. Page_Load then builds the filter from these values.
        /// </summary>
        public void btnSearch_Click(object sender, System.EventArgs e)
    	{
            //日期规则
            string dateRule = this.ddlDateRule.SelectedValue;
            //交易起始时间
            string dtBegin = this.txtBeginDate.Text.Trim();
            //交易结束时间
            string dtEnd = this.txtEndDate.Text.Trim();

            // issearch=1 tells Page_Load to read these values instead of using the current-month
            // default.
            string args = "begindate=" + dtBegin + "&enddate=" + dtEnd + "&daterule=" + dateRule + "&issearch=1";

            //重定向链接
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + args, true);
        }
        #endregion
        /// <summary>
        /// Supplies rpMain to the base page as its main data repeater.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }
	}
}
