/*
 * Pages and searches the log of database-backup operations. The first load builds SqlCondition
 * from the query string and stores the matching row count in RdCnt. With no issearch flag, the
 * filter defaults to the last month. The search button turns the form input back into that query
 * string and redirects to it. Paging requests come into the overridden Act, which loads one page
 * with LoadMainData and returns the rendered repeater HTML in result.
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
    public partial class database_backup_oprlogs : BasePage_Admin_EditList_Pager_NoFresh
    {
        /// <summary>
        /// A single data-access object serves the count queries and the page loads.
        /// </summary>
        DatabaseBackupOprLog oprLog = new DatabaseBackupOprLog();

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = false;//有查询条件.

                //设置初始默认的搜索条件.
                this.SqlCondition = "1>0";

                // The always-true seed lets every later clause be added with a leading AND. On a
                // direct visit without issearch, the start date is today minus one month,
                // formatted yyyy-MM-dd with the invariant culture so the SQL literal stays in ISO
                // form.
                if (Request.QueryString["issearch"] == null)
                {
                    //查询一个月内的操作记录
                    txtBeginDate.Text = DateTime.Today.AddMonths(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    this.SqlCondition += " AND Opr_Date>='" + txtBeginDate.Text + "'";

                    this.IfSearch = true;//有查询条件.
                }
                else
                {
                    //关键字.
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);

                    //查询的字段.
                    string searchfield = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);

                    // Keyword filtering applies only when both keywords and a field are present.
                    // Before the keywords are quoted into SQL, they pass through SecurityHelper
                    // and then have their single quotes doubled.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchfield))
                    {
                        this.SqlCondition += " AND";

                        txtKeyWords.Text = keywords;

                        string sqlKeywords = keywords.Replace("'", "''");

                        string fieldStr = "";

                        if (!string.IsNullOrEmpty(searchfield))
                        {
                            // Only the values 1, 2 and 3 map to a column; any other value throws
                            // and aborts the load.
                            if (searchfield == "1")
                                fieldStr = "Operator_Code";
                            else if (searchfield == "2")
                                fieldStr = "Operator_Name";
                            else if (searchfield == "3")
                                fieldStr = "Opr_Desc";
                            else
                                throw new Exception("未知的searchField:" + fieldStr);//要对searchfield进行SQL注入性检验！
                        }

                        this.SqlCondition += " " + fieldStr;

                        //搜索方式.
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);

                        // searchtype 2 gives an exact match; 1 or a missing value gives a contains
                        // match with wildcards on both sides.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                                this.SqlCondition += " LIKE '%" + sqlKeywords + "%'";
                            else if (searchType == "2")
                                this.SqlCondition += " ='" + sqlKeywords + "'";
                        }
                        else
                            this.SqlCondition += " LIKE '%" + sqlKeywords + "%'";

                        // Sets the dropdown back to the value in the URL. A value that is not in
                        // the list makes FindByValue return null, and the exception that follows
                        // is ignored.
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchfield).Selected = true;
                        }
                        catch { }

                        this.IfSearch = true;//有查询条件.
                    }

                    //开始日期.
                    string beginDate = Request.QueryString["begindate"];
                    //截止日期.
                    string endDate = Request.QueryString["enddate"];

                    // Dates are inserted into the condition unchanged, and only when DataValidator
                    // accepts them as dates.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        this.SqlCondition += " AND Opr_Date>='" + beginDate + "'";

                        txtBeginDate.Text = beginDate;

                        this.IfSearch = true;//有查询条件.
                    }

                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // Moving the end date one day on makes the bound exclusive, so that end
                        // day D becomes Opr_Date < D+1 and every time on day D is included.
                        DateTime dtEnd = DateTime.Parse(endDate);

                        string realEndDate = dtEnd.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        this.SqlCondition += " AND Opr_Date<'" + realEndDate + "'";

                        txtEndDate.Text = endDate;
                        this.IfSearch = true;//有查询条件.
                    }

                    // daterule only restores the dropdown and adds nothing to SqlCondition.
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

                // Only the total is computed here; the rows themselves are loaded later through
                // Act.
                this.RdCnt = oprLog.GetDataListCnt(this.SqlCondition);
            }
        }


        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderDesc = "";
                // On SQL2000, RID is cast to int so that the order is numeric.
                orderDesc = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable dtbData = oprLog.GetDataList(currPage,
                    this.PageSize,
                    this.SqlCondition,
                    orderDesc);

                this.BindDataAndPager(currPage, dtbData);

                return true;
            }
            catch (Exception ex)
            {
                // On failure, result holds this message; Act returns without overwriting it.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // CompletePageTo counts again before loading, so the pager gets a fresh total; PageTo
            // reuses RdCnt.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    this.RdCnt = oprLog.GetDataListCnt(this.SqlCondition);
                }

                // pageIndex must parse as an int, or int.Parse throws out of Act.
                bool isLoaded = this.LoadMainData(int.Parse(pageIndex));
                if (!isLoaded)
                {
                    return;
                }
                else
                {
                    PRINENOR.Utils.Control ctrUti = new PRINENOR.Utils.Control();

                    // On success, result becomes the repeater's rendered HTML.
                    result = ctrUti.RenderControl(myRepeater);
                }
            }
            else
            {
                //保证ids的正确性.
                string ids = customArg.Split('$')[1];

                // customArg is split on $: the part before it is the comma list checked below, and
                // the part after it is ids. Without a $, the index 1 lookup throws.
                string cids = customArg.Split('$')[0];

                // An empty first part writes an ERROR| line and ends the response.
                if (cids.Length == 0)
                {
                    //错误.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }

                string[] idArr = cids.Split(',');
            }
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to the tooltip placeholder counts as no keyword.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();

            string searchField = ddlSearchField.SelectedValue;

            string searchType = "1";

            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            // Search state travels only in the query string. searchtype is always 1 (contains),
            // and issearch=1 makes Page_Load parse these values instead of applying the one-month
            // default.
            string queryStr = "begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&searchtype=" + searchType + "&issearch=1";

            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryStr = queryStr + "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Passing true ends this request; the next GET rebuilds the condition and count from
            // the URL.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryStr, true);
        }

        protected override Repeater RpMainData
        {
            get
            {
                return myRepeater;
            }
        }
    }
}
