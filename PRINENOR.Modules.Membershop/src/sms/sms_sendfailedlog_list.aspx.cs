/*
 * Lists failed SMS send log entries, paged and filtered by keyword and send date, with an Excel
 * export. On a first GET, Page_Load builds a SQL condition from query-string values, or a
 * last-three-days default, and counts the matching rows. Act then loads one page through
 * LoadMainData and returns the rendered repeater. The search button redirects to this page with
 * its form values in the query string so that Page_Load rebuilds the filter. The export reuses the
 * same SqlCondition and OrderBy without paging.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Globalization;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Business.SMS;

namespace PRINENOR.Modules.Membershop.sms
{
    public partial class sms_sendfailedlog_list : BasePage_EditList_Pager_NoFresh
    {
        #region 自定义视图状态(ViewState)属性

        #endregion

        /// <summary>
        /// Data access object for the failed-send log, used for the row count, the paged list and
        /// the full export.
        /// </summary>
        private SMSSendFailedLog log = new SMSSendFailedLog();

        #region 加载时执行

        protected void Page_Load(object sender, EventArgs e)
        {
            // Filtering and counting run only on a first GET; postbacks skip this block.
            if (!this.Page.IsPostBack)
            {
                //保存当前页码
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // 1>0 is always true, so every clause below can be appended with a leading AND,
                // even when no filter applies.
                SqlCondition = "1>0";
                // The default is newest first on RID; on SQL Server 2000 the sort is on RID cast
                // to int.
                OrderBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";

                if (Request.QueryString["issearch"] == null)
                {
                    // A plain visit without issearch shows the last three days: the lower bound is
                    // midnight of today minus three days, in invariant yyyy-MM-dd, with no upper
                    // bound.
                    txtBeginDate.Text = DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd",
                                                                                     CultureInfo.InvariantCulture);

                    SqlCondition += " AND Send_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // The keyword clause is added only when both a keyword and a search field are
                    // given; a keyword on its own is ignored.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";

                        txtKeyWords.Text = keywords;

                        // Single quotes are doubled so the keyword stays inside the quoted SQL
                        // literal; for example a'b becomes a''b.
                        string keywordsLiteral = keywords.Replace("'", "''");

                        string searchFieldName = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Search field codes map to columns: 1 is Interface_Name, 2 is
                            // MobileNos and 3 is SMS_Content. Any other value throws, and the
                            // exception ends the page load.
                            switch (searchField)
                            {
                                case "1":
                                    searchFieldName = "Interface_Name";
                                    break;
                                case "2":
                                    searchFieldName = "MobileNos";
                                    break;
                                case "3":
                                    searchFieldName = "SMS_Content";
                                    break;
                                default:
                                    throw new Exception("未知的searchField:" + searchFieldName);
                            }
                        }

                        SqlCondition += " " + searchFieldName;

                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            // Type 1 matches the keyword anywhere in the column and type 2 matches
                            // it exactly; with no type, a contains match is used. For keyword abc
                            // with field 2, type 1 appends " AND MobileNos LIKE '%abc%'" and type
                            // 2 appends " AND MobileNos ='abc'".
                            switch (searchType)
                            {
                                case "1":
                                    SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                                    break;
                                case "2":
                                    SqlCondition += " ='" + keywordsLiteral + "'";
                                    break;
                            }
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                        }

                        try
                        {
                            ddlSearchField.ClearSelection();
                            // Reselects the search field in the dropdown. An unknown value makes
                            // FindByValue return null, and the resulting exception is swallowed,
                            // leaving nothing selected.
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }


                        IfSearch = true;
                    }

                    string beginDate = Request.QueryString["begindate"];
                    // A begin date applies only when DataValidator.IsDateTime accepts it, as a >=
                    // bound on Send_Date.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Send_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end bound is exclusive on the following day, so the whole end date
                        // is covered: end day D gives Send_Date < D+1.
                        DateTime dt = DateTime.Parse(endDate);
                        string dayAfterEnd = dt.AddDays(1).ToString("yyyy-MM-dd",
                                                                   CultureInfo.InvariantCulture);
                        SqlCondition += " AND Send_Date<'" + dayAfterEnd + "'";
                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }

                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            // Same null-tolerant reselection as for the search field: an unknown
                            // date rule leaves the list with nothing selected.
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                }

                // 获取符合条件的数据总数
                RdCnt = log.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// 绑定主表格数据
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderby = OrderBy;
                // Reads one page of PageSize rows under the condition and order set in Page_Load.
                DataTable dtAllRecords = log.GetDataList(currPage,PageSize,SqlCondition, orderby);


                BindDataAndPager(currPage, dtAllRecords);


                return true;
            }
            catch (System.Exception ex)
            {
                // Errors become the result text and false is returned, so Act skips rendering.
                result = ("绑定数据时发生异常：" + ex.Message);
                return false;
            }
        }
        #endregion

        #region 必须实现的抽象方法

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {

                // pageIndex must parse as an int; a non-numeric value throws.
                if (!LoadMainData(int.Parse(pageIndex)))
                    return;


                // The reply to a PageTo action is the repeater rendered as HTML.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
            }
            else
            {
                // customArg is split on '$' into ids and keys; without a '$', reading index 1
                // throws.
                string[] arrCustomArgs = customArg.Split('$');
                string keys = arrCustomArgs[1];
                string ids = arrCustomArgs[0];//可能是多条id，用逗号隔开
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] idss = ids.Split(',');
            }

        }

        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            #region  取得数据
            string orderby = OrderBy;
            // The export takes every matching row, not only the current page, under the same
            // condition and order as the list.
            DataTable dtAllRecords = log.GetDataList(SqlCondition, orderby);
            #endregion

            #region 导出
            DataTable dtExportToExcel = new DataTable();
            dtExportToExcel.TableName = "短信平台-短信发送失败日志";
            // Template columns set which source columns are exported, their order and their
            // captions; the source table must contain each ColumnName, or the row copy below
            // throws.
            List<DataColumn> cols =
                new List<DataColumn>()
                    {
                     new DataColumn() { ColumnName = "Interface_Name", Caption = "短信平台名称" },
                     new DataColumn() { ColumnName = "Send_Date", Caption = "短信发送时间" },
                     new DataColumn() { ColumnName = "MobileNos", Caption = "发送手机号" },
                     new DataColumn() { ColumnName = "SMS_Content", Caption = "短信内容" },
                     new DataColumn() { ColumnName = "Failed_Reason", Caption = "登录失败原因" },
                    };

            foreach (DataColumn col in cols)
            {
                DataColumn column = new DataColumn();

                column.ColumnName = col.ColumnName;
                // DataType is never set on the templates, so each copy keeps the DataColumn
                // default of string.
                column.DataType = col.DataType;
                column.Caption = col.Caption;

                dtExportToExcel.Columns.Add(column);
            }

            // Each source row becomes one export row, copied by column name; source columns
            // outside the template list are left out.
            foreach (DataRow dr in dtAllRecords.Rows)
            {
                DataRow excelRow = dtExportToExcel.NewRow();

                foreach (DataColumn col in dtExportToExcel.Columns)
                {
                    excelRow[col.ColumnName] = dr[col.ColumnName];
                }
                dtExportToExcel.Rows.Add(excelRow);
            }

            // 导出   

            List<DataTable> dts = new List<DataTable>();
            dts.Add(dtExportToExcel);
            // The export helper gets the table's name and a list holding just this one table.
            ExcelHelper.ExportToExcel_AspNet(dtExportToExcel.TableName, dts, "");

            #endregion
            
        }

        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to the keyword box's tooltip counts as no keyword, so the placeholder is
            // never searched for.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string searchType = "1";
            string dateRule = ddlDateRule.SelectedValue;

            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            // Only the keyword is URL-encoded; the other values are dropdown codes or dates passed
            // as entered, and issearch=1 sends Page_Load into the filter branch.
            string qs = "keywords=" + Server.UrlEncode(keywords) +
                                   "&searchfield=" + searchField +
                                   "&seachtype=" + searchType +
                                   "&begindate=" + beginDate +
                                   "&enddate=" + endDate +
                                   "&daterule=" + dateRule +
                                   "&issearch=1";

            // An explicit pagesize in the current URL is carried over, so the page size survives
            // the search.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                qs += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Redirecting with endResponse true stops this request; the new GET rebuilds the
            // condition in Page_Load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qs, true);
        }


        /// <summary>
        /// Supplies rpMain for the abstract property; it is the same repeater that Act renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
        #endregion

    }
}
