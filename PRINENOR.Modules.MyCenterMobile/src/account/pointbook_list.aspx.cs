/*
 * Shows a member's point-book records, page by page, on a mobile page, and works in two modes. A
 * request with an "act" query value is handled as an Ajax call and answered at once. A normal
 * first load builds a filter condition for the member's records. It then counts the matching rows
 * and stores the condition, counts, page size and member ID in hidden fields. LoadMainData
 * overrides the base page and returns one page of records rendered as markup, or the error message
 * if it fails.
 */
using System;
using PRINENOR.BizComponents.Member.API;
using M = PRINENOR.BizComponents.Member.API.Member;

namespace PRINENOR.Modules.MyCenterMobile.account
{
    public partial class pointbook_list : PRINENOR.Modules.MyCenterMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        private string memberID;

        private void Page_Load(object sender, EventArgs e)
        {
            #region Ajax请求处理

            string act = Request.QueryString["act"];
            if (!String.IsNullOrEmpty(act))
            {
                bool success = false;
                string errorInfo = null;
                string rmsg = string.Empty;
                // Only "PageTo" is handled: its output is written out and the response ends. Any
                // other value falls through to ResponseError with a message naming the unknown
                // act.
                switch (act)
                {
                    case "PageTo":
                        rmsg = PageTo();
                        Response.Write(rmsg);
                        Response.End();
                        return;
                    default:
                        errorInfo = "未知的参数值：act=" + act;
                        break;
                }

                if (success)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(errorInfo);
                }
                return;
            }

            #endregion


            memberID = MemberID;
            // With no member ID, the page writes an error text and ends the response, so no list
            // is built.
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                this.SaveCurrentPageIndex(hfCurrPage);
                this.IfSearch = false;
                // The condition always starts with the member filter, and each date clause is
                // appended with AND.
                this.SqlCondition = "MemberID='" + memberID + "'";

                //日期筛选、路由统计菜单
                if (Request.QueryString["issearch"] == null)
                {
                    //无搜索请求，默认显示6个月的数据
                    DateTime today = DateTime.Today;
                    // AddMonths clamps to the last valid day, so a request on the 31st can start
                    // the range on the 30th or earlier.
                    DateTime begindate6Months = today.AddMonths(-6);
                    DateTime enddate = DateTime.Today;
                    string bdate6Months = begindate6Months.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Operate_Date>='" + bdate6Months + "'";
                    this.IfSearch = true;

                    ltStatDateRange.Text = bdate6Months + " ~ 当前";
                }
                else
                {
                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate) && PRINENOR.Utils.DataValidator.IsDateTime(begindate))
                    {
                        SqlCondition += " AND Operate_Date>='" + begindate + "'";
                        this.IfSearch = true;
                    }
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && PRINENOR.Utils.DataValidator.IsDateTime(enddate))
                    {
                        DateTime dtEndDate = DateTime.Parse(enddate);
                        // Adding one day and using a strict "<" makes the end date inclusive. For
                        // example, end day 5 becomes "< day 6", which also keeps records with a
                        // time of day on day 5.
                        string end = dtEndDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Operate_Date<'" + end + "'";
                        this.IfSearch = true;
                    }

                    // Both dates are HTML-encoded before display. A missing end date shows as
                    // "当前".
                    ltStatDateRange.Text = Server.HtmlEncode(begindate) + " ~ " + (string.IsNullOrEmpty(enddate) ? "当前" : Server.HtmlEncode(enddate));
                }

                RdCnt = M.GetPointBookDataListCnt(SqlCondition, memberID);
                PageCnt = this.GetPageCount(RdCnt, PageSize);
                // The hidden fields keep the condition and counts on the client, so later Ajax
                // paging requests can send them back.
                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();
                hfCustomArgs.Value = memberID;
            }
        }

        protected override bool LoadMainData(int currPage, int pageSize, String sqlCondition, out string result)
        {
            result = null;
            try
            {
                // On SQL2000 the RID is cast to int, so newest-first ordering is numeric there.
                // Other versions order by RID as stored.
                string orderBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                var rd = M.GetPointBookDataList(currPage, PageSize, MemberID, SqlCondition, orderBy);
                BindDataAndPager(currPage, rd);
                // The repeater is rendered to a string, so an Ajax caller receives ready-made
                // markup.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return true;
            }
            catch (Exception err)
            {
                // On failure, the exception message takes the place of the markup and false is
                // returned.
                result = err.Message;
                return false;
            }
        }

        /// <summary>
        /// Gives the base paging class access to this page's repeater.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return rpMain; }
        }
    }
}
