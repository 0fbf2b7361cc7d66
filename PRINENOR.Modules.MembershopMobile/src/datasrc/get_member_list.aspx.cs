/*
 * Paged member list. On the first request it builds a SQL condition from the query values
 * (keywords, begin and end dates, sort) and counts the matching members. It then puts the
 * condition, count, page count, page size and sort into hidden fields so later paging calls can
 * reuse them. A request with act=PageTo writes out whatever PageTo returns. LoadMainData is the
 * base pager's hook: it fetches one page, binds it and renders rpMain to an HTML string.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Utils;
using System.Data;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.FX.Core;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Enums;

namespace PRINENOR.Modules.MembershopMobile.datasrc
{
    public partial class get_member_list : BasePage_EditList_Pager_NoFresh_Model1
    {
        /// <summary>
        /// Kept in ViewState so it survives postbacks; it reads as 0 when it has never been set,
        /// because Convert.ToDecimal turns null into 0.
        /// </summary>
        protected decimal TotalAccountBalance
        {
            get
            {
                return Convert.ToDecimal(this.ViewState["TotalAccountBalance"]);
            }
            set
            {
                this.ViewState["TotalAccountBalance"] = value;
            }
        }

        #region Page_Load

        private void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act marks an AJAX-style call that is answered directly instead of
            // rendering the page.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool isOk = false;
                string errorInfo = null;
                string result = string.Empty;
                switch (act)
                {
                    case "PageTo":
                        result = PageTo();
                        Response.Write(result);
                        Response.End();
                        return;
                }

                // Every act other than PageTo reaches this line; isOk is never set to true, so it
                // always ends in ResponseError with this message.
                errorInfo = "未知的参数值：act=" + act;
                if (isOk)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(errorInfo);
                }
            }
            else
            {

                if (!this.Page.IsPostBack)
                {
                    // Runs before the condition is built, so the base class has the current page
                    // index from hfCurrPage before paging starts.
                    SaveCurrentPageIndex(hfCurrPage);

                    IfSearch = false;
                    // "1>0" always holds, so every later filter can be appended with " AND ..."
                    // and no first-clause case is needed.
                    SqlCondition = "1>0";
                    OrderBy = "RID DESC";

                    // Without issearch the list defaults to members created within the last year,
                    // and the begin date box shows that date.
                    if (Request.QueryString["issearch"] == null)
                    {
                        txtBeginDate.Text = DateTime.Now.AddYears(-1).ToString("yyyy-MM-dd");
                        SqlCondition += " AND Create_Date>='" + txtBeginDate.Text + "'";
                        IfSearch = true;
                    }
                    else
                    {
                        string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                        // keywordType is fixed to "1", so only the keywords value decides whether
                        // the keyword filter is applied.
                        string keywordType = "1";
                        if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(keywordType))
                        {
                            // The keyword is matched as a substring of name, mobile number, member
                            // ID or card number; one hit in any of them is enough.
                            SqlCondition += " AND (Member_Name LIKE '%" + keywords + "%' OR MobileNo LIKE '%" + keywords + "%' OR MemberID LIKE '%" + keywords + "%' OR CardNo LIKE '%" + keywords + "%')";

                            txtKeywords.Text = keywords;
                            IfSearch = true;

                            txtKeywords.Text = keywords;
                            txtKeywords2.Text = keywords;
                        }

                        string beginDate = Request.QueryString["begindate"];
                        if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                        {
                            SqlCondition += " AND Create_Date>='" + beginDate + "'";
                            IfSearch = true;
                            // The label starts as the begin date in yyyy.MM.dd; the end-date step
                            // below appends " ~ MM.dd" to it.
                            ltStatDateRange.Text = DateTime.Parse(beginDate).ToString("yyyy.MM.dd");
                            txtBeginDate.Text = beginDate;
                        }

                        string endDate = Request.QueryString["enddate"];
                        if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                        {
                            DateTime temp = DateTime.Parse(endDate);
                            // The end date is made inclusive by comparing with "less than the next
                            // day". An end date on the 15th becomes Create_Date < the 16th, which
                            // keeps every time on the 15th.
                            DateTime fix = temp.AddDays(1);

                            string t_endDate = fix.ToString("yyyy-MM-dd");
                            SqlCondition += " AND Create_Date<'" + t_endDate + "'";
                            IfSearch = true;
                            ltStatDateRange.Text += " ~ " + DateTime.Parse(endDate).ToString("MM.dd");
                            txtEndDate.Text = endDate;
                        }

                        // When begin and end are the same day, the label shows the today text for
                        // today's date and only MM.dd for any other day.
                        if (!string.IsNullOrEmpty(beginDate) && beginDate.Equals(endDate) && DataValidator.IsDateTime(beginDate))
                        {
                            if (beginDate.Equals(DateTime.Today.ToString("yyyy-MM-dd")))
                            {
                                ltStatDateRange.Text = "今天";
                            }
                            else
                            {
                                ltStatDateRange.Text = DateTime.Parse(beginDate).ToString("MM.dd");
                            }
                        }

                        // The client sends the sort with '|' in place of spaces, so "RID|DESC"
                        // becomes "RID DESC" here.
                        string orderby = context.GetStringFromQueryString("orderby");
                        OrderBy = SecurityHelper.FiltrateSqlInjectionCharacters(orderby);
                        if (!string.IsNullOrEmpty(orderby))
                        {
                            OrderBy = SecurityHelper.FiltrateSqlInjectionCharacters(orderby.Replace("|", " "));
                        }
                    }
                    // Spaces are turned back into '|' so the sort can travel in the hidden field
                    // and the query string.
                    hfOrderBy.Value = OrderBy.Replace(" ", "|");

                    // The total row count drives the page count and is sent to the client with it.
                    RdCnt = PRINENOR.BizComponents.Member.API.Member.GetMemberDataListCnt(SqlCondition);
                    PageCnt = GetPageCount(RdCnt, PageSize);
                    hfSQLCondition.Value = SqlCondition;
                    hfRdCnt.Value = RdCnt.ToString();

                    hfPageCnt.Value = PageCnt.ToString();
                    hfPageSize.Value = PageSize.ToString();

                    // LoadMainData reads this value back as Request["customArgs"] and passes it to
                    // GetMemberDataList as the sort.
                    hfCustomArgs.Value = OrderBy;
                }
            }
        }

        #endregion

        /// <summary>
        /// Fetches one page of members with the page's SqlCondition and PageSize and the sort from
        /// customArgs. It binds the page through BindDataAndPager and returns the rendered repeater
        /// HTML in result.
        /// </summary>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;

            try
            {
                string customArgs = SecurityHelper.FiltrateSqlInjectionCharacters(Request["customArgs"]);
                DataTable temp = PRINENOR.BizComponents.Member.API.Member.GetMemberDataList(currPage, PageSize, SqlCondition, customArgs);
                BindDataAndPager(currPage, temp);

                // Renders rpMain to a string after binding, so the caller gets markup rather than
                // data.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return true;
            }
            catch (Exception ex)
            {
                // On any exception the message becomes the result and false reports the failure to
                // the caller.
                result = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Gives the base pager the repeater that it binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return rpMain;
            }
        }
    }
}
