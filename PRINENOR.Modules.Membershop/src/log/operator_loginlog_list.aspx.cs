/*
 * Lists operator login log records in pages, with keyword and date filters, and exports the
 * filtered list to Excel. Page_Load, on a non-postback request, builds SqlCondition, OrderBy and
 * IfSearch from the query string and stores the matching row count in RdCnt. Act handles "PageTo"
 * by having LoadMainData fetch one page of OperatorLoginLog rows, bind them, and render the
 * repeater into result. The export reuses the same SqlCondition and OrderBy without paging.
 * btnSearch_Click turns the form into query-string parameters and redirects, so filtering always
 * re-enters through Page_Load.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Collections.Generic;

using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Enums;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.log
{
    /// <summary>
    /// 平台管理 - 操作员登录日志查询
    /// </summary>
    public class operator_loginlog_list : BasePage_EditList_Pager_NoFresh
    {
        #region 显式定义页面控件

        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected global::System.Web.UI.WebControls.TextBox txtKeyWords;
        protected global::System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected global::PRINENOR.Controls.TextBox txtBeginDate;
        protected global::PRINENOR.Controls.TextBox txtEndDate;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;

        #endregion

        #region 页面初始值
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                SqlCondition = "1>0";
                // The sort expression depends on DBConfig.DBVersion: under SQL2000, RID is cast to
                // int before the descending sort, and otherwise it is sorted as is.
                OrderBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";

                #region 重构的搜索语句
                if (Request.QueryString["issearch"] == null)
                {
                    // The default view starts three days before today, with no upper bound. For
                    // example, if today is the 10th, logins from the 7th onward are listed.
                    // IfSearch is still set to true.
                    txtBeginDate.Text = DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Login_DateTime>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    // Both values pass through SecurityHelper.FiltrateSqlInjectionCharacters. The
                    // keyword's single quotes are then doubled so it can sit inside a quoted SQL
                    // literal.
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword clause is added only when both a keyword and a search field are
                    // given. If either is missing, only the date bounds apply.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";
                        txtKeyWords.Text = keywords;
                        string keywordsLiteral = keywords.Replace("'", "''");
                        string sf = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Codes 1 to 4 select the column to search. Any other non-empty code
                            // throws, which aborts the page load.
                            if (searchField == "1")
                            {
                                sf = "Operator_Code";
                            }
                            else if (searchField == "2")
                            {
                                sf = "Operator_Name";
                            }
                            else if (searchField == "3")
                            {
                                sf = "Login_Shop_Name";
                            }
                            else if (searchField == "4")
                            {
                                sf = "Login_IP";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + sf);
                            }
                        }

                        SqlCondition += " " + sf;

                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            // searchtype 1 matches the keyword as a substring with LIKE, and 2
                            // requires an exact match.
                            if (searchType == "1")
                            {
                                SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                            }
                            else if (searchType == "2")
                            {
                                SqlCondition += " ='" + keywordsLiteral + "'";
                            }
                        }
                        else
                        {
                            // With no searchtype in the query string, the search falls back to the
                            // substring LIKE match.
                            SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                        }

                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        IfSearch = true;
                    }

                    // Date bounds work as on the other list pages: the begin date is inclusive as
                    // given, and the end date becomes an exclusive next-day bound.
                    string beginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Login_DateTime>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime edate = DateTime.Parse(endDate);
                        string EndDate = edate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Login_DateTime<'" + EndDate + "'";
                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }

                    string daterule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch { }
                    }
                }
                #endregion

                // Counts rows against the final condition, so the count always matches the filter
                // that later page loads use.
                RdCnt = PRINENOR.FX.Log.OperatorLoginLog.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string strOrder = OrderBy;

                // Reads the SqlCondition and OrderBy saved during Page_Load, together with the
                // base page's PageSize, to fetch just the requested page.
                System.Data.DataTable dt = PRINENOR.FX.Log.OperatorLoginLog.GetDataList(currPage, PageSize, SqlCondition, strOrder);
                BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception exp)
            {
                // Any failure is reported through result and a false return, so Act skips
                // rendering the repeater.
                result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                // pageIndex goes through int.Parse, so a non-numeric value throws here instead of
                // being reported through result.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);  //返回结果
            }
            else
            {
                // Any other action expects customArg in the form "ids$validate". Without a '$',
                // key[1] is out of range and throws.
                string[] key = customArg.Split(new char[] { '$' });
                string ids = key[0];
                string validate = key[1];

                // An empty id list writes an ERROR-prefixed message and ends the response.
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] idsAry = ids.Split(new char[] { ',' });
            }
        }
        #endregion

        #region 导出Excel
        /// <summary>
        /// 导出Excel
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string strOrder = OrderBy;

            // The export uses the unpaged overload with the same condition and order, so it
            // contains every matching row, not just the current page.
            DataTable dtb = PRINENOR.FX.Log.OperatorLoginLog.GetDataList(SqlCondition, strOrder);

            DataTable dtbExcel = new DataTable();
            dtbExcel.TableName = "系统登录日志";
            // Five columns, each with a display caption. Only the name, data type and caption are
            // copied into fresh DataColumn objects, so the export table holds exactly these
            // columns in this order.
            foreach (DataColumn c in new List<DataColumn> { 
                new DataColumn { ColumnName="Operator_Code",    Caption="操作员代码" },
                new DataColumn { ColumnName="Operator_Name",    Caption="操作员姓名" },
                new DataColumn { ColumnName="Login_DateTime",   Caption="登录时间" },
                new DataColumn { ColumnName="Login_Shop_Name",  Caption="登录门店" },
                new DataColumn { ColumnName="Login_IP",         Caption="登录IP" } })
            {
                DataColumn cln = new DataColumn();
                cln.ColumnName = c.ColumnName;
                cln.DataType = c.DataType;
                cln.Caption = c.Caption;
                dtbExcel.Columns.Add(cln);
            }

            foreach (DataRow row in dtb.Rows)
            {
                DataRow newRow = dtbExcel.NewRow();
                foreach (DataColumn col in dtbExcel.Columns)
                {
                    // Values are copied by column name. Each of the five names must exist in the
                    // source table, or indexing the row throws.
                    newRow[col.ColumnName] = row[col.ColumnName];
                }

                dtbExcel.Rows.Add(newRow);
            }

            List<DataTable> dtbList = new List<DataTable>();
            dtbList.Add(dtbExcel);

            // The single table is wrapped in a list, and its TableName is passed as the first
            // argument.
            ExcelHelper.ExportToExcel_AspNet(dtbExcel.TableName, dtbList, "");
        }
        #endregion

        #region 重新查询
        /// <summary>
        /// 重新查询
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // A keyword box still showing the keywords_ToolTip text counts as empty. Only the
            // keyword is URL-encoded, and the search type is always 1.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string searchType = "1";
            string daterule = ddlDateRule.SelectedValue;
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();

            string urlParams = "keywords=" + Server.UrlEncode(keywords) +
                                            "&searchfield=" + searchField +
                                            "&seachtype=" + searchType +
                                            "&begindate=" + begindate +
                                            "&enddate=" + enddate +
                                            "&daterule=" + daterule +
                                            "&issearch=1";

            // A pagesize already in the query string is carried over, so the chosen page size
            // survives a new search.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                urlParams += "&pagesize=" + Request.QueryString["pagesize"];
            }

            Response.Redirect(Request.CurrentExecutionFilePath + "?" + urlParams, true);
        }
        #endregion

        /// <summary>
        /// Hands the list repeater to the base page.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
    }
}
