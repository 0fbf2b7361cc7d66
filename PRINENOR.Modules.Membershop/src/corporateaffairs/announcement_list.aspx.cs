/*
 * Lists released announcements in a paged repeater, with optional keyword and date filters. On the
 * first request, Page_Load turns query-string values into the inherited SqlCondition filter, fills
 * the search controls back in and stores the matching row count in RdCnt. With no issearch
 * parameter it limits the list to the last month. Act then serves paging requests: it calls
 * LoadMainData with that filter and puts the rendered repeater into result. btnSearch_Click does
 * not filter directly; it redirects to this page with the search values in the query string, so
 * Page_Load always rebuilds the filter.
 */
using System;
using System.Web;
using PRINENOR.Utils;
using System.Data;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.CorporateAffairs;
using PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs;
using PRINENOR.Controls;
using PRINENOR.FX.WebBase;
using System.Globalization;

namespace PRINENOR.Modules.Membershop.corporateaffairs
{
    public class announcement_list : BasePage_EditList_Pager_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;

        /// <summary>
        /// The filter is built only on non-postback requests, so a postback never rebuilds
        /// SqlCondition or RdCnt.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                //保存当前页码
                SaveCurrentPageIndex(hfCurrPage);

                //默认情况下查询的记录
                this.IfSearch = false;

                // The base filter keeps only rows in the Normal row state and the Released status,
                // compared as their numeric enum values (ToString("d") yields the number), plus
                // Announcement_Type '1'. Every search clause is appended to it with AND.
                this.SqlCondition = "Row_State='" + PRINENOR.Modules.Membershop.Core.Enums.Announcement.RowState.Normal.ToString("d") + "' AND Status='" + PRINENOR.Modules.Membershop.Core.Enums.Announcement.Status.Released.ToString("d") + "' AND Announcement_Type='1'";
                // No issearch parameter means a plain visit. The list then opens on items released
                // from one month before today onward, and that date is shown in txtBeginDate.
                if (Request.QueryString["issearch"] == null)
                {
                    // The invariant culture with the yyyy-MM-dd format keeps the date text in one
                    // fixed form whatever the server's culture settings are.
                    this.txtBeginDate.Text = DateTime.Today.AddMonths(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Release_Date>='" + this.txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else
                {
                    //关键字
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    // Quotes are doubled before the keyword goes inside the LIKE literal, and the
                    // keyword matches anywhere in TITLE.
                    if (!string.IsNullOrEmpty(keywords))
                    {
                        this.SqlCondition += " AND TITLE LIKE '%" + keywords.Replace("'", "''") + "%'";
                        this.txtKeyWords.Text = keywords;
                        this.IfSearch = true;
                    }

                    //开始日期
                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is used only when DataValidator.IsDateTime accepts it;
                    // otherwise no clause is added and the text box stays empty.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        this.SqlCondition += " AND Release_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;
                        this.IfSearch = true;
                    }

                    //结束日期
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end date is made inclusive by adding one day and using a strict
                        // less-than. An end date of day D becomes Release_Date < D+1, so items
                        // released at any time on day D are kept.
                        DateTime dt = DateTime.Parse(endDate);
                        string strEndDate = dt.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Release_Date<'" + strEndDate + "'";
                        this.txtEndDate.Text = endDate;
                        this.IfSearch = true;
                    }

                    //日期规则
                    string daterule = this.context.GetStringFromQueryString("daterule");
                    // The date rule only restores the dropdown selection and adds nothing to
                    // SqlCondition. FindByValue returns null for an unknown value; the resulting
                    // exception is swallowed and the dropdown is left cleared.
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch { }
                    }
                }

                // RdCnt is the pager's total, counted with the same EmployeeID and filter that
                // LoadMainData later pages over.
                this.RdCnt = announcementAssistant.GetAllAnnouncementDataListCnt(this.EmployeeID, this.SqlCondition);
            }
        }

        #region 绑定数据
        /// <summary>
        /// Loads one page of rows, with pinned rows (Is_SetTop) first and then higher RID first,
        /// and binds them together with the pager. On failure it stores the error text in result
        /// and returns false, so Act skips rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string sort = "Is_SetTop DESC,RID DESC";
                DataTable dt = announcementAssistant.GetAllAnnouncementDataList(this.EmployeeID, currPage, this.PageSize, this.SqlCondition, sort);

                //绑定数据和分页条
                BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 执行操作
        /// <summary>
        /// 执行操作
        /// </summary>
        /// <param name="actName">操作名</param>
        /// <param name="customArg">参数</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo reuses the stored RdCnt, while CompletePageTo recounts first so the pager
            // total reflects rows that changed since the page was built.
            switch (actName)
            {
                case "PageTo":
                case "CompletePageTo":
                    {
                        if (actName == "CompletePageTo")
                        {
                            this.RdCnt = announcementAssistant.GetAllAnnouncementDataListCnt(this.EmployeeID, this.SqlCondition);
                        }
                        if (!LoadMainData(int.Parse(pageIndex)))
                        {
                            return;
                        }
                        // On success, result holds the repeater rendered as HTML; on failure, it
                        // already holds the error text from LoadMainData.
                        result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                    }
                    break;
                default:
                    // Other actions expect customArg as ids$pagesize. An empty ids part writes an
                    // ERROR| line and ends the response.
                    string pagesize = customArg.Split('$')[1];
                    string ids = customArg.Split('$')[0];
                    if (ids.Length == 0)
                    {
                        Response.Write("ERROR|参数[ids]的长度为0!");
                        Response.End();
                    }
                    string[] idArray = ids.Split(',');
                    string msg = string.Empty;
                    break;
            }
        }
        #endregion  

        #region 搜索
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string daterule = this.ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();
            // Text equal to the tooltip placeholder counts as no keyword.
            string keyWords = this.txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            // The keyword is URL-encoded, and issearch=1 makes Page_Load take the search branch
            // after the redirect. A pagesize already in the query string is carried over, and
            // Redirect with true ends the current response.
            string queryStrig = "begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + daterule + "&keywords=" + Server.UrlEncode(keyWords) + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryStrig += "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryStrig, true);
        }
        #endregion

        #region 数据源控件
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get
            {
                return this.rpMain;
            }
        }
        #endregion

        private AnnouncementAssistant announcementAssistant = new AnnouncementAssistant();
    }
}
