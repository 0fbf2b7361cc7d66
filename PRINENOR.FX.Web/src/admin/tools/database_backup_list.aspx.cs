/*
 * Lists database backup records with a search form and async paging. On the first request,
 * Page_Load turns query-string values into a SQL WHERE fragment in SqlCondition and restores them
 * into the search controls. It also stores the matching record count in RdCnt. Later pager
 * requests come through Act, which loads one page with LoadMainData and returns the rendered
 * repeater HTML in result. btnSearch_Click does not filter by itself. It redirects to the same
 * page with the search values and issearch=1 in the query string, so Page_Load rebuilds the
 * condition from them.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Business;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Log;
using PRINENOR.FX.Core.Model;
using PRINENOR.FX.Core;

namespace PRINENOR.FX.Web.admin.tools
{
    public partial class database_backup_list : BasePage_Admin_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Same search and paging scheme as the operation-log list, filtered on Backup_Date.
        /// </summary>
        DatabaseBackup backup = new DatabaseBackup();

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                // IfSearch starts false and is set true by each filter added below. The base "1>0"
                // lets every later clause begin with " AND".
                this.IfSearch = false;//有查询条件.

                //设置初始默认的搜索条件.
                this.SqlCondition = "1>0";

                // With no "issearch", the list defaults to backups from the last month.
                if (Request.QueryString["issearch"] == null)
                {
                    //查询一个月内的操作记录
                    txtBeginDate.Text = DateTime.Today.AddMonths(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    // The date comes from DateTime.Today in invariant yyyy-MM-dd form, so it is
                    // written into the SQL text as is.
                    this.SqlCondition += " AND Backup_Date>='" + txtBeginDate.Text + "'";

                    this.IfSearch = true;//有查询条件.
                }
                else
                {
                    //关键字.
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);

                    //查询的字段.
                    string searchfield = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);

                    // The keyword filter needs both a keyword and a field; otherwise only the date
                    // filters apply.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchfield))
                    {
                        // The clause is built up piece by piece. For example, keyword "ab", field
                        // "2" and type "2" give "1>0 AND Operator_Name ='ab'".
                        this.SqlCondition += " AND";

                        txtKeyWords.Text = keywords;

                        // Doubling quotes keeps the keyword inside its SQL literal.
                        string sqlKeywords = keywords.Replace("'", "''");

                        string fieldStr = "";

                        if (!string.IsNullOrEmpty(searchfield))
                        {
                            // Only "1" and "2" are valid here; any other field code throws.
                            if (searchfield == "1")
                                fieldStr = "Operator_Code";
                            else if (searchfield == "2")
                                fieldStr = "Operator_Name";
                            else
                                throw new Exception("未知的searchField:" + fieldStr);//要对searchfield进行SQL注入性检验！
                        }

                        this.SqlCondition += " " + fieldStr;

                        //搜索方式.
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);

                        // An empty type means substring LIKE; another unknown value appends no
                        // operator after the column name.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                                this.SqlCondition += " LIKE '%" + sqlKeywords + "%'";
                            else if (searchType == "2")
                                this.SqlCondition += " ='" + sqlKeywords + "'";
                        }
                        else
                            this.SqlCondition += " LIKE '%" + sqlKeywords + "%'";

                        try
                        {
                            ddlSearchField.ClearSelection();
                            // A missing list item gives null; the catch leaves the dropdown with
                            // nothing selected.
                            ddlSearchField.Items.FindByValue(searchfield).Selected = true;
                        }
                        catch { }

                        this.IfSearch = true;//有查询条件.
                    }

                    //开始日期.
                    string beginDate = Request.QueryString["begindate"];
                    //截止日期.
                    string endDate = Request.QueryString["enddate"];

                    // The begin date goes into the SQL exactly as typed once
                    // DataValidator.IsDateTime accepts it, and it is written back into the text
                    // box.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        this.SqlCondition += " AND Backup_Date>='" + beginDate + "'";

                        txtBeginDate.Text = beginDate;

                        this.IfSearch = true;//有查询条件.
                    }

                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // DateTime.Parse reads the end date with the server's current culture,
                        // while the bound below is written in invariant yyyy-MM-dd form.
                        DateTime dtEnd = DateTime.Parse(endDate);

                        // Exclusive next-day bound, e.g. "2020-03-05" gives Backup_Date <
                        // '2020-03-06'.
                        string realEndDate = dtEnd.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        this.SqlCondition += " AND Backup_Date<'" + realEndDate + "'";

                        txtEndDate.Text = endDate;
                        this.IfSearch = true;//有查询条件.
                    }

                    // daterule only restores the dropdown selection; it adds nothing to
                    // SqlCondition.
                    string dateRuleStr = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRuleStr))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRuleStr).Selected = true;
                        }
                        catch { }
                    }
                }

                // The record count for the pager is computed once, on first load.
                this.RdCnt = backup.GetDataListCnt(this.SqlCondition);
            }
        }


        /// <summary>
        /// Fetches one page of rows for the stored SqlCondition, newest RID first, and binds it
        /// together with the pager. On an exception it puts the message in result and returns false
        /// instead of throwing.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderDesc = "";
                // On SQL2000 RID is sorted as an int rather than as text.
                orderDesc = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable dtbData = backup.GetDataList(currPage,
                    this.PageSize,
                    this.SqlCondition,
                    orderDesc);

                this.BindDataAndPager(currPage, dtbData);

                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// "CompletePageTo" recounts RdCnt before loading, so the pager total reflects rows added
        /// since the first load; "PageTo" keeps the earlier count. Any other action only splits
        /// customArg and ends the request when its first part is empty.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    this.RdCnt = backup.GetDataListCnt(this.SqlCondition);
                }

                // A pageIndex that is not a number throws from int.Parse.
                bool isLoaded = this.LoadMainData(int.Parse(pageIndex));
                if (!isLoaded)
                {
                    return;
                }
                else
                {
                    PRINENOR.Utils.Control ctrUti = new PRINENOR.Utils.Control();

                    // The repeater's rendered HTML becomes the reply to the async paging request.
                    result = ctrUti.RenderControl(myRepeater);
                }
            }
            else
            {
                //保证ids的正确性.
                string ids = customArg.Split('$')[1];

                // customArg has the form "cids$ids"; a missing '$' throws.
                string cids = customArg.Split('$')[0];

                if (cids.Length == 0)
                {
                    //错误.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    // Response.End stops the request here, so nothing after it runs when cids is
                    // empty.
                    Response.End();
                }

                string[] idArr = cids.Split(',');
            }
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // A keyword equal to the tooltip placeholder is treated as empty.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();

            string searchField = ddlSearchField.SelectedValue;

            // searchType is fixed at "1", so searches started from this button always use a
            // substring LIKE match.
            string searchType = "1";

            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            // Only the keyword is URL-encoded; the dates and the codes go into the query string as
            // they are.
            string queryStr = "begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&searchtype=" + searchType + "&issearch=1";

            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryStr = queryStr + "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Passing true ends this request; the redirected request then rebuilds the filter in
            // Page_Load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryStr, true);
        }

        /// <summary>
        /// Exposes myRepeater as the repeater the base list page works with for this list.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return myRepeater;
            }
        }
    }
}
