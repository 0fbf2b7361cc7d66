/*
 * Lists the member key-info change log with paging, search and Excel export. On a first GET,
 * Page_Load builds the SqlCondition string from the query string and stores the row count in
 * RdCnt. Without "issearch" the list defaults to the last month; with it, the keyword, field and
 * dates are used. Act serves Ajax paging by loading one page with that condition and rendering the
 * repeater into result, and the export reuses the same condition. The search button only turns
 * form input into a query string and redirects, so every filter is rebuilt from the URL on the
 * next first load.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;

using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Business;
using PRINENOR.FX.Core.Model;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.WebBase;

using PRINENOR.Controls;

using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.member
{
    public partial class member_managelog_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Log data access: a count, a paged list and an unpaged list, each filtered by
        /// SqlCondition.
        /// </summary>
        private MemberKeyInfoHistory log = new MemberKeyInfoHistory();

        private void Page_Load(object sender, System.EventArgs e)
        {
            // The filter is built only outside postbacks. Postbacks such as the export button use
            // the SqlCondition the base class already holds.
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // "1>0" is an always-true seed, so every later clause can begin with " AND".
                SqlCondition = "1>0";

                if (Request.QueryString["issearch"] == null)
                {//未经历搜索（非搜索状态）,加载时限制为今天起的一个月内的
                    // Invariant culture keeps the yyyy-MM-dd form independent of the server's
                    // culture. The default shows rows from one month before today onward, and the
                    // text box displays that date.
                    this.txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Operate_Date>='" + this.txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else //为搜索状态
                {
                    // Both values pass through SecurityHelper's filter first. The keyword clause
                    // is added only when both are non-empty.
                    string keywordsStr = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    if ((!string.IsNullOrEmpty(keywordsStr)) && (!string.IsNullOrEmpty(searchField)))
                    {
                        // " AND" is appended before the column is chosen, so an unknown field
                        // throws with the condition only part-built.
                        this.SqlCondition += " AND";
                        
                        this.txtKeyWords.Text = keywordsStr;
                        string column = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Field "1" searches MemberID and "2" searches Operator_Name. Any
                            // other value throws out of Page_Load.
                            if (searchField == "1")
                            {
                                column = "MemberID";
                            }
                            else if (searchField == "2")
                            {
                                column = "Operator_Name";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }
                        this.SqlCondition += " " + column;
                        // searchType is fixed at "1", so the keyword is matched as a substring with LIKE
                        // '%...%'.
                        string searchType = "1";
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                                this.SqlCondition += " LIKE '%" + keywordsStr.Replace("'", "''") + "%'";
                            else if (searchType == "2")
                                this.SqlCondition += " ='" + keywordsStr.Replace("'", "''") + "'";
                        }
                        else
                        {
                            this.SqlCondition += " LIKE '%" + keywordsStr.Replace("'", "''") + "%'";
                        }

                        //设置操作人或卡号和操作符选项
                        try
                        {
                            ddlSearchField.ClearSelection();
                            // FindByValue returns null for a value not in the list. The resulting
                            // exception is swallowed, so the dropdown just stays cleared.
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch (Exception)
                        {
                        }

                        this.IfSearch = true;
                    }

                    //解析查询时间
                    string beginDate = Request.QueryString["begindate"];
                    // An empty or unparseable begin date adds no clause. A valid one is
                    // re-formatted with its time part before it is appended.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        DateTime beginTime = DateTime.Parse(beginDate);
                        string beginTimeText = beginTime.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Operate_Date>='" + beginTimeText + "'";
                        this.txtBeginDate.Text = beginDate;
                        this.IfSearch = true;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime endDay = DateTime.Parse(endDate);
                        //这样"2010-07-20"才代表"2010-07-20 23:59:59"这个时间点，即"2010-07-20"这天已经过去了
                        string dayAfterEndText = endDay.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        // An end date of day D gives Operate_Date < D+1 at midnight, so all of day
                        // D is included.
                        this.SqlCondition += " AND Operate_Date<'" + dayAfterEndText + "'";
                        this.txtEndDate.Text = endDate;
                        this.IfSearch = true;
                    }

                    // daterule only restores the dropdown's selection. It adds nothing to
                    // SqlCondition.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                // Counted once with the final condition. Later paging reuses this count unless
                // CompletePageTo recounts.
                RdCnt = log.GetDataListCnt(SqlCondition);
            }
        }

        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL2000, RID is cast to int so the ordering is numeric. Other versions sort
                // RID as stored.
                string sortExpression = DBConfig.DBVersion == DBVersion.SQL2000 ?
                    "cast(RID as int) DESC" :
                    "RID DESC";
                DataTable dtData = log.GetDataList(currPage, PageSize, SqlCondition, sortExpression);
                // The base class binds the page rows to the repeater and updates the pager.
                base.BindDataAndPager(currPage, dtData);
                return true;
            }
            catch (Exception ex)
            {
                // The message goes into result and false is returned, so Act skips rendering the
                // repeater.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 进行Ajax请求响应
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo reuses the stored RdCnt. CompletePageTo recounts first so the pager reflects
            // rows added or removed since.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    RdCnt = log.GetDataListCnt(SqlCondition);
                }

                // int.Parse throws on a non-numeric page index.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                //发生整页翻页时无需进行搜索
                PRINENOR.Utils.Control control = new PRINENOR.Utils.Control();
                // The repeater's rendered HTML becomes the Ajax response text.
                this.result = control.RenderControl(this.myRepeater);
            }
            else
            {
                // customArg is expected in the form "ids$sysUser". An empty ids part ends the
                // response with an ERROR message.
                string ids = customArg.Split('$')[0];
                string sysUser = customArg.Split('$')[1];

                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
            }
        }

        /// <summary>
        /// 导出“会员日志”信息到Excel文件。1. 按当前的查询条件获取要导出的数据
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string sortExpression = DBConfig.DBVersion == DBVersion.SQL2000 ?
                "cast(RID as int) DESC" :
                "RID DESC";
            // Unpaged fetch with the same condition and ordering as the on-screen list.
            DataTable dt = log.GetDataList(this.SqlCondition, sortExpression);

            DataTable exportTable = new DataTable();
            exportTable.TableName = "会员管理日志";
            // This list fixes which columns are exported and in what order. Each new column copies
            // the name, data type and caption from its entry.
            foreach (DataColumn dc in new List<DataColumn>()
            {
                new DataColumn(){ ColumnName="Operate_Date", Caption = "操作时间"},
                new DataColumn(){ ColumnName="MemberID", Caption = "会员ID"},
                new DataColumn(){ ColumnName="Info_Type",  Caption ="修改内容"},
                new DataColumn(){ ColumnName="Old_Value",  Caption ="原值"},
                new DataColumn(){ ColumnName="New_Value",  Caption ="新值"},
                new DataColumn(){ ColumnName="Operator_Name",  Caption ="操作员"},
                new DataColumn(){ ColumnName="Shop_Name",  Caption ="门店"}
            })
            {
                DataColumn dcNew = new DataColumn();
                dcNew.ColumnName = dc.ColumnName;
                dcNew.DataType = dc.DataType;
                dcNew.Caption = dc.Caption;
                exportTable.Columns.Add(dcNew);
            }

            foreach (DataRow dr in dt.Rows)
            {
                DataRow drNew = exportTable.NewRow();
                foreach (DataColumn dc in exportTable.Columns)
                {
                    // Every listed column name must exist in the source table, or the indexer
                    // throws.
                    drNew[dc.ColumnName] = dr[dc.ColumnName];
                    if (dc.ColumnName == "Info_Type")
                    {
                        // The stored Info_Type value is replaced by its display text from
                        // MemberKeyInfoTypeConverter.
                        drNew[dc.ColumnName] = MemberKeyInfoTypeConverter.Convert_Value_ToText(dr[dc.ColumnName].ToString());

                    }
                }
                exportTable.Rows.Add(drNew);
            }
            List<DataTable> dts = new List<DataTable>();
            dts.Add(exportTable);
            // The single table is exported under its table name.
            ExcelHelper.ExportToExcel_AspNet(exportTable.TableName, dts, "");
        }

        /// <summary>
        /// 通过查询参数（或设置）进行数据搜索
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            #region 构造查询条件字串
            // Text equal to the keyword tooltip counts as no keyword.
            string keywords = txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;

            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();

            // Only the keyword is URL-encoded. The other values go into the URL as entered, with
            // issearch=1 marking the redirect as a search.
            string parameters = "keywords=" + Server.UrlEncode(keywords)
                + "&searchfield=" + searchField
                + "&begindate=" + beginDate
                + "&enddate=" + endDate
                + "&daterule=" + dateRule
                + "&issearch=1";

            // Keeps the current page size across the search redirect.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                parameters += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Redirecting with endResponse true stops this request, and the following GET rebuilds
            // the filter in Page_Load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + parameters, true);
            #endregion
        }

        /// <summary>
        /// Hands the list repeater to the base class for binding and rendering.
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
