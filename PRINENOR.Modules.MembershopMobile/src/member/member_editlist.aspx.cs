/*
 * Lists members filtered by keyword (name, mobile number or member ID) and creation-date range,
 * with a sort order from the query string and the total account balance of all matching members.
 * On the first GET, Page_Load builds the SQL condition and sort order, counts rows and pages,
 * stores the balance total in view state, and writes the condition, paging figures and sort to
 * hidden fields. A request with act=PageTo returns the base class's PageTo output and stops.
 * LoadMainData renders one page of rpMain. It takes its sort order from the request's customArgs
 * value and checks it with IsSafeOrderBy, falling back to "RID DESC" when the check fails.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;

namespace PRINENOR.Modules.MembershopMobile.member
{
    /// <summary>
    /// 中台会员列表
    /// </summary>
    public class member_editlist : BasePage_EditList_Pager_NoFresh_Model1
    {
        //页面Load
        private void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                #region Ajax处理

                bool ifOpSuccess = false;
                string errorInfo = null;
                string result = string.Empty;
                switch (act)
                {
                    case "PageTo":
                        result = this.PageTo();
                        Response.Write(result);
                        Response.End();
                        // The return after Response.End means the success/error reply below is
                        // reached only for unknown act values, and those always get ResponseError.
                        return;
                    default:
                        errorInfo = "未知的参数值：act=" + act;
                        break;
                }

                if (ifOpSuccess)
                {
                    this.ResponseOk();
                }
                else
                {
                    this.ResponseError(errorInfo);
                }
                return;
                #endregion
            }

            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // "1>0" is an always-true base, so each filter can be appended uniformly with "
                // AND ".
                SqlCondition = "1>0";
                OrderBy = "RID DESC";

                if (Request.QueryString["issearch"] == null)
                {
                    // The default window starts one year before now, formatted to a date, with no
                    // upper bound.
                    DateTime sevenDaysAgoDate = DateTime.Now.AddYears(-1);
                    txtBeginDate.Text = sevenDaysAgoDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Create_Date>='" + txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else
                {
                    // The keyword is filtered and then matched as a substring of the member name,
                    // the mobile number or the member ID.
                    string keywords = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = "1";
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        this.SqlCondition += " AND (Member_Name LIKE '%" + keywords + "%' OR MobileNo LIKE '%" + keywords + "%' OR MemberID LIKE '%" + keywords + "%')";
                        this.txtKeywords.Text = keywords;
                        this.IfSearch = true;

                        txtKeywords.Text = keywords;
                        txtKeywords2.Text = keywords;
                    }


                    string strBeginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(strBeginDate) && DataValidator.IsDateTime(strBeginDate))
                    {
                        // The begin date is validated by DataValidator and used as an inclusive
                        // lower bound on Create_Date.
                        this.SqlCondition += " AND Create_Date>='" + strBeginDate + "'";
                        this.IfSearch = true;

                        ltStatDateRange.Text = DateTime.Parse(strBeginDate).ToString("yyyy.MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                        txtBeginDate.Text = strBeginDate;
                    }

                    string strEndDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(strEndDate) && DataValidator.IsDateTime(strEndDate))
                    {
                        // The end date is made exclusive by moving it one day on, so every member
                        // created during the chosen end day is included.
                        DateTime eDate = DateTime.Parse(strEndDate).AddDays(1);
                        string endDate = eDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Create_Date<'" + endDate + "'";
                        this.IfSearch = true;

                        ltStatDateRange.Text += " ~ " + DateTime.Parse(strEndDate).ToString("MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                        txtEndDate.Text = strEndDate;
                    }

                    // A single-day range shows "今天" if the day is today, and otherwise "MM.dd",
                    // replacing the range label built above.
                    if (!string.IsNullOrEmpty(strBeginDate) && strBeginDate.Equals(strEndDate) && DataValidator.IsDateTime(strBeginDate))
                    {
                        if (strBeginDate.Equals(DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)))
                        {
                            ltStatDateRange.Text = "今天";
                        }
                        else
                        {
                            ltStatDateRange.Text = DateTime.Parse(strBeginDate).ToString("MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }

                    string viewID = context.GetStringFromQueryString("orderby");
                    // When orderby is given, the raw value is used with "|" turned into spaces, so
                    // "Create_Date|DESC" becomes "Create_Date DESC". If it fails IsSafeOrderBy it
                    // reverts to "RID DESC".
                    this.OrderBy = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(viewID);
                    if (!string.IsNullOrEmpty(viewID))
                    {
                        this.OrderBy = viewID.Replace("|", " ");
                        if (!IsSafeOrderBy(this.OrderBy)) this.OrderBy = "RID DESC";
                    }
                }

                // hfOrderBy keeps the "|"-separated form, while hfCustomArgs below keeps the
                // space-separated form.
                hfOrderBy.Value = OrderBy.Replace(" ", "|");
                // The count and the page count are computed against the full filtered condition.
                this.RdCnt = Member.GetMemberDataListCnt(SqlCondition);
                this.PageCnt = GetPageCount(this.RdCnt, PageSize);

                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = this.RdCnt.ToString();
                hfPageCnt.Value = this.PageCnt.ToString();
                hfPageSize.Value = this.PageSize.ToString();
                hfCustomArgs.Value = OrderBy;

                decimal totalAccountBalance = 0.0M;
                // The balance total covers every matching member, not just the displayed page.
                Member.GetTotalAccountBalance(SqlCondition, out totalAccountBalance);
                this.TotalAccountBalance = totalAccountBalance;
            }
        }


        protected decimal TotalAccountBalance
        {
            // View state keeps the total across postbacks; it reads as 0 before it is first set.
            get { return Convert.ToDecimal(this.ViewState["TotalAccountBalance"]); }
            set { this.ViewState["TotalAccountBalance"] = value; }
        }

        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                // Request's indexer looks across the query string, form, cookies and server
                // variables for customArgs. A non-empty value that fails the pattern check becomes
                // "RID DESC".
                string orderysBy = base.Request["customArgs"];
                if (!string.IsNullOrEmpty(orderysBy) && !IsSafeOrderBy(orderysBy)) orderysBy = "RID DESC";
                DataTable dt = Member.GetMemberDataList(currPage, PageSize, SqlCondition, orderysBy);
                base.BindDataAndPager(currPage, dt);

                // The rendered repeater HTML is the result; an exception yields its message and
                // false instead.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);

                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }

        private static bool IsSafeOrderBy(string orderBy)
        {
            // Accepts a comma-separated list of identifiers, each starting with a letter or
            // underscore, followed by word characters or dots, optionally followed by ASC or DESC,
            // case-insensitive. "Member_Name asc, RID DESC" passes; "RID DESC;" fails on the
            // semicolon.
            return Regex.IsMatch(orderBy, @"^\s*[A-Za-z_][\w\.]*(\s+(ASC|DESC))?(\s*,\s*[A-Za-z_][\w\.]*(\s+(ASC|DESC))?)*\s*$", RegexOptions.IgnoreCase);
        }

        #region 页面控件声明

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtKeywords;
        protected System.Web.UI.WebControls.Repeater rpMain;

        protected System.Web.UI.WebControls.HiddenField hfRdCnt;
        protected System.Web.UI.WebControls.HiddenField hfPageSize;
        protected System.Web.UI.WebControls.HiddenField hfPageCnt;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        protected System.Web.UI.WebControls.HiddenField hfSQLCondition;
        protected System.Web.UI.WebControls.HiddenField hfCustomArgs;

        protected System.Web.UI.HtmlControls.HtmlGenericControl noteBar;
        protected System.Web.UI.WebControls.Literal ltStatDateRange;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected PRINENOR.Controls.TextBox txtKeywords2;
        /// <summary>
        /// Holds the sort order with "|" in place of spaces.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hfOrderBy;

        /// <summary>
        /// Gives the base class the repeater it binds and pages.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
        #endregion
    }
}
