/*
 * Lists released announcements of type 1 for the current employee, page by page. On the first
 * request Page_Load builds the filter text SqlCondition and stores the total row count in RdCnt,
 * both base-class members. The filter is either a default one-month window or one rebuilt from the
 * query string when issearch is present. Later pager calls reach Act, which loads one page through
 * LoadMainData and returns the rendered repeater HTML in result. The search button does not filter
 * directly: it redirects to this page with the filter in the query string, so Page_Load rebuilds
 * the condition from scratch.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.Core.Business.CorporateAffairs;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.corporateaffairs
{
    public class announcement_list : BasePage_EditList_Pager_NoFresh
    {
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected TextBox txtKeyWords;
        protected Button btnSearch;
        protected Repeater myRepeater;

        /// <summary>
        /// Hidden field handed to SaveCurrentPageIndex on the first request.
        /// </summary>
        protected HiddenField hfCurrPage;

        private void Page_Load(object sender, EventArgs e)
        {
            // The filter and the count are built only on the first request, never on postbacks.
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;
                // Base filter: normal row state, released status and announcement type '1', with
                // each enum written as its number inside quotes.
                SqlCondition = "Row_State='" + ((int)Core.Enums.Announcement.RowState.Normal).ToString("d") + "' AND Status='" + ((int)Core.Enums.Announcement.Status.Released).ToString("d") + "' AND Announcement_Type='1'";

                // Without issearch the page opens on a default view limited to announcements
                // released from one month before today, with the date written as yyyy-MM-dd in the
                // invariant culture.
                if (Request.QueryString["issearch"] == null)
                {
                    txtBeginDate.Text = DateTime.Today.AddMonths(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Release_Date>='" + txtBeginDate.Text + "'";

                    // IfSearch is true here as well, because the default view already applies a
                    // date filter.
                    IfSearch = true;
                }
                else
                {
                    //搜索关键字
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    // The keyword matches anywhere in TITLE; apostrophes are doubled so the value
                    // stays inside the quoted LIKE text.
                    if (!string.IsNullOrEmpty(keywords))
                    {
                        SqlCondition += " AND TITLE LIKE '%" + keywords.Replace("'", "''") + "%'";
                        txtKeyWords.Text = keywords;
                        IfSearch = true;
                    }
                    //搜索是否生成时间开始
                    string beginDate = Request.QueryString["begindate"];
                    // A begin date that does not pass IsDateTime is ignored silently rather than
                    // reported.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Release_Date>='" + beginDate.Replace("'", "''") + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }
                    //搜索是否生成时间结束
                    string endDate = Request.QueryString["enddate"];
                    // The end date is made exclusive of the following day: for an end date of day
                    // D the filter is Release_Date < D+1 at 00:00, so anything released at any
                    // time during D is still included.
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime dt = DateTime.Parse(endDate);
                        string thedate = dt.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Release_Date<'" + thedate + "'";
                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }
                    //日期范围
                    string daterule = context.GetStringFromQueryString("daterule");
                    // daterule only restores the dropdown selection; it adds nothing to
                    // SqlCondition.
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            // FindByValue returns null for a value not in the list, and the
                            // resulting exception is swallowed by the empty catch, leaving the
                            // dropdown with nothing selected.
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch { }
                    }
                }
                // The count is taken once against the finished condition and is what the pager
                // uses for its page total.
                RdCnt = announcementAssistant.GetAllAnnouncementDataListCnt(EmployeeID, SqlCondition);
            }
        }

        private AnnouncementAssistant announcementAssistant = new AnnouncementAssistant();
        /// <summary>
        /// Fetches page currPage with PageSize rows, pinned rows first (Is_SetTop DESC) and then by
        /// descending RID. Any exception puts its message in result and returns false, so Act skips
        /// rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string sortConditoion = "Is_SetTop DESC,RID DESC";

                System.Data.DataTable dtSource = announcementAssistant.GetAllAnnouncementDataList(EmployeeID, currPage, PageSize, SqlCondition, sortConditoion);
                
                BindDataAndPager(currPage, dtSource);
                return true;

            }
            catch (Exception ex) { result = "绑定数据时发生异常：" + ex.Message; return false; }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // For PageTo and CompletePageTo (which recounts first), the repeater is rendered to
            // HTML and returned through result for the AJAX pager.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // CompletePageTo recounts first so the pager total reflects rows added or removed
                // since the first load.
                if (actName == "CompletePageTo")
                {
                    RdCnt = announcementAssistant.GetAllAnnouncementDataListCnt(EmployeeID, SqlCondition);
                }
                // pageIndex is parsed with int.Parse, so a non-numeric value throws here rather
                // than inside LoadMainData's catch.
                if (!LoadMainData(int.Parse(pageIndex))) return;
                this.result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
            }
            else
            {
                // Other actions expect customArg as ids$rids; an empty ids part writes an ERROR
                // reply and ends the response.
                string rids = customArg.Split('$')[1];
                string ids = customArg.Split('$')[0];
                if (ids.Length == 0) { Response.Write("ERROR|参数[ids]的长度为0!"); Response.End(); }
            }
        }

        /// <summary>
        /// Collects the inputs and redirects with issearch=1 so that Page_Load takes its search
        /// branch. A keyword equal to keywords_ToolTip is sent as empty, and pagesize is carried
        /// over when present. Redirect with true ends the current response.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string daterule = this.ddlDateRule.SelectedValue;
            string begindate = this.txtBeginDate.Text.Trim();
            string enddate = this.txtEndDate.Text.Trim();
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string args = "begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&keywords=" + Server.UrlEncode(keywords) + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                args += "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + args, true);
        }

        /// <summary>
        /// Gives the base pager class the repeater it should bind.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }
    }
}
