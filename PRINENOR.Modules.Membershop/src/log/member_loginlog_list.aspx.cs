/*
 * Lists member login log records with paging, keyword and date filters, and an Excel export. On
 * the first request, Page_Load turns query-string values into a SQL WHERE fragment held in the
 * base class's SqlCondition and sets OrderBy. It then stores the matching row count in RdCnt.
 * Later page requests arrive through the Act override, which calls LoadMainData to fetch and bind
 * one page and returns the rendered repeater. The search button never filters in place: it
 * redirects to this same page with the filters in the query string, so every search is rebuilt by
 * Page_Load. The export handler reuses SqlCondition and OrderBy to fetch all matching rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.FX.Core;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Enums;

namespace PRINENOR.Modules.Membershop.log
{
    /// <summary>
    /// 会员登录日志
    /// </summary>
    public partial class member_loginlog_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// All query building happens only when the request is not a postback; postbacks skip it
        /// and use whatever SqlCondition and OrderBy the base class already holds.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!base.IsPostBack)
            {
                //记录当前页码
                SaveCurrentPageIndex(hfCurrPage);

                // IfSearch starts false, and every branch below that adds a filter sets it to
                // true, so it ends true only when some condition was applied.
                base.IfSearch = false;
                //以下代码为默认查询条件
                base.SqlCondition = "1>0";
                // The always-true "1>0" set just above lets each later filter begin with " AND".
                // On SQL2000 databases RID is sorted through a cast to int so the order is
                // numeric; other versions sort RID directly, newest first.
                base.OrderBy = FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";


                #region 构建查询条件
                // With no issearch parameter, this is a plain first visit: the list defaults to
                // logins from three days before today onward, and the start box shows that date.
                if (Request.QueryString["issearch"] == null)
                {//初始化加载，应用默认查询项
                    txtBeginDate.Text = DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd");
                    // txtBeginDate.Text is in yyyy-MM-dd form here, so the comparison uses a
                    // date-only literal that starts at midnight of that day.
                    this.SqlCondition += " AND Login_DateTime>='" + txtBeginDate.Text + "'";
                    base.IfSearch = true;
                }
                else
                {//作为网页查询页使用
                    //关键字检索
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    // Both values pass through SecurityHelper.FiltrateSqlInjectionCharacters. The
                    // keyword filter is added only when both a keyword and a field code are
                    // present.
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        // " AND" is appended before the column is known, so every path past this
                        // point must finish the clause or throw.
                        this.SqlCondition += " AND";
                        txtKeyWords.Text = keywords;
                        // Single quotes are doubled for use inside the SQL string literal, so a
                        // keyword a'b becomes a''b between the quotes.
                        string keywordsLiteral = keywords.Replace("'", "''");
                        string _searchField = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Field codes map to columns: "1" is MemberID, "2" is Member_Name and
                            // "3" is Login_IP. Any other code throws and aborts the page load.
                            if (searchField == "1")
                            {//按编码检索
                                _searchField = "MemberID";
                            }
                            else if (searchField == "2")
                            {//按姓名检索
                                _searchField = "Member_Name";
                            }
                            else if (searchField == "3")
                            {//按登录IP检索
                                _searchField = "Login_IP";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }
                        // Example: field "3", keyword 10.0 and search type "1" turn the condition
                        // into "1>0 AND Login_IP LIKE '%10.0%'".
                        this.SqlCondition += " " + _searchField;
                        //检索方式
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            // Type "1" wraps the keyword in % for a contains match, and "2"
                            // compares for equality. When no searchtype parameter is given, the
                            // contains match is used.
                            if (searchType == "1")
                            {//全模糊匹配
                                this.SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                            }
                            else if (searchType == "2")
                            {//精确匹配
                                this.SqlCondition += " ='" + keywordsLiteral + "'";
                            }
                        }
                        else
                        {
                            this.SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                        }
                        // Reselects the chosen field in the dropdown. When FindByValue finds no
                        // item it returns null, the Selected assignment throws, and the empty
                        // catch leaves the list with no selection.
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }
                        base.IfSearch = true;
                    }

                    //时间条件
                    string beginDate = Request.QueryString["begindate"];
                    // The start date is placed in the literal exactly as passed, but only after
                    // DataValidator.IsDateTime accepts it.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        this.SqlCondition += " AND Login_DateTime>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        base.IfSearch = true;
                    }
                    string endDate = Request.QueryString["enddate"];
                    // The end date is made inclusive: it is parsed, moved one day forward,
                    // formatted as a date only and compared with <. An end date D therefore keeps
                    // every login before midnight at the start of D+1.
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime dt = DateTime.Parse(endDate);
                        string _end = dt.AddDays(1).ToString("yyyy-MM-dd");
                        this.SqlCondition += " AND Login_DateTime<'" + _end + "'";
                        txtEndDate.Text = endDate;
                        base.IfSearch = true;
                    }
                    // The date-rule value only restores the dropdown selection; it adds nothing to
                    // SqlCondition.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }

                    #endregion
                }


                //读取绑定数据源数据总量
                base.RdCnt = PRINENOR.BizComponents.Member.API.Member.GetLoginLogDataListCnt(SqlCondition);
            }
        }


        /// <summary>
        /// Fetches page currPage of PageSize rows using the current SqlCondition and OrderBy, then
        /// hands the table to BindDataAndPager. On any exception, the message is stored in result
        /// with a prefix and false is returned, so Act skips rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = this.OrderBy;
                DataTable dt = PRINENOR.BizComponents.Member.API.Member.GetLoginLogDataList(currPage, PageSize, SqlCondition, orderBy);


                #region 绑定列表数据

                base.BindDataAndPager(currPage, dt);

                #endregion

                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }


        /// <summary>
        /// For "PageTo", loads the requested page and returns the repeater's rendered HTML through
        /// result. If loading failed, result already holds the error text. int.Parse throws on a
        /// non-numeric pageIndex.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {//翻页
                if (!this.LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                this.result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
            }
            else
            {
                // Other actions expect customArg as an id list before '$' followed by another
                // value, so customArg must contain a '$' for index 1 to exist. An empty id list
                // writes an ERROR| reply and ends the response.
                string prefix = customArg.Split('$')[1];
                string idSet = customArg.Split('$')[0];
                if (idSet.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] ids = idSet.Split(',');
            }
        }

        /// <summary>
        /// Exports every row matching the current SqlCondition, not just the visible page, by using
        /// the unpaged overload of GetLoginLogDataList.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = this.OrderBy;
            DataTable dt = PRINENOR.BizComponents.Member.API.Member.GetLoginLogDataList(SqlCondition, orderBy);

            DataTable exportDataSource = new DataTable();
            // The table name is also the name passed to ExcelHelper for the export.
            exportDataSource.TableName = "会员登录日志";

            // Only the name and caption of these template columns are used. Their DataType is
            // DataColumn's default string type, so copied values, including login times, are
            // stored as text.
            List<DataColumn> otherExportedColumnList = new List<DataColumn>()  
            {
                 new DataColumn(){ ColumnName="MemberID" , Caption="会员ID" },
                 new DataColumn(){ ColumnName="Member_Name" , Caption="会员姓名" },                
                 new DataColumn(){ ColumnName="Login_DateTime" , Caption="登录时间" }, 
                 new DataColumn(){ ColumnName="Login_IP" , Caption="登录IP" }
            };

            foreach (DataColumn column in otherExportedColumnList)
            {
                DataColumn newColumn = new DataColumn();
                newColumn.ColumnName = column.ColumnName;
                newColumn.DataType = column.DataType;
                newColumn.Caption = column.Caption;
                exportDataSource.Columns.Add(newColumn);
            }
            foreach (DataRow sourceRow in dt.Rows)
            {
                DataRow newRow = exportDataSource.NewRow();
                // Copies each value by column name from the query result, so all four names must
                // exist in dt or the indexer throws.
                foreach (DataColumn column in exportDataSource.Columns)
                {
                    newRow[column.ColumnName] = sourceRow[column.ColumnName];
                }
                exportDataSource.Rows.Add(newRow);
            }

            List<DataTable> lst = new List<DataTable>();
            lst.Add(exportDataSource);
            ExcelHelper.ExportToExcel_AspNet(exportDataSource.TableName, lst, "");
        }

        #region 为查询提供的事件处理

        /// <summary>
        /// Turns the current form values into a query string and redirects to this same page, so
        /// the next request rebuilds the filters in Page_Load's issearch branch. Text equal to
        /// keywords_ToolTip counts as no keyword.
        /// </summary>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            //关键字检索
            string keyWords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;
            // The search type is fixed at "1", the contains match.
            string searchType = "1";
            string dateRule = this.ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            // Only the keyword is URL-encoded. issearch=1 marks the next request as a search.
            string queryString = "keywords=" + Server.UrlEncode(keyWords) + "&searchfield=" + searchField + "&seachtype=" + searchType
                                + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";
            // Keeps any pagesize from the current URL so the page size survives the redirect.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryString += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Passing true ends the current response, so nothing after the redirect runs.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);

        }

        #endregion

        #region 重写BaseList中的属性
        /// <summary>
        /// Gives the base list class the repeater that BindDataAndPager fills.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return this.rpMain;
            }
        }
        #endregion
    }
}
