/*
 * Lists a member's point cards in Normal status, with optional card type, keyword and got-date
 * filters, and shows the total charge amount of the matching cards. On first load only, Page_Load
 * turns the query string into a SQL WHERE fragment in SqlCondition. That one condition feeds the
 * row count in RdCnt and the total kept in view state through TotalCharges. When Act receives
 * "PageTo", LoadMainData fetches a single page with the same condition. btnSearch_Click turns the
 * form back into query parameters and redirects, so the next first load rebuilds the filter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.member.memberinfo
{
    public partial class member_pointcard_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Business object used for the card count, the total charge and the page query.
        /// </summary>
        private Core.Business.Member member = new Core.Business.Member();
        private string memberID;
        /// <summary>
        /// 合计消费金额
        /// </summary>
        protected decimal TotalCharges
        {
            get { return Convert.ToDecimal(ViewState["TotalCharges"]); }
            set { ViewState["TotalCharges"] = value; }
        }
        #region AspNet生成之代码
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        #endregion 

        private void Page_Load(object sender, System.EventArgs e)
        {
            memberID = context.GetStringFromQueryString("memberid");
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;
                // Every query is limited to this member and to cards in Normal status, with the
                // enum written as its integer value inside quotes.
                SqlCondition = "MemberID='" + memberID.Replace("'", "''") + "' AND Status='" + (int)MemberPointCardStatus.Normal + "'";

                // Any cardtype other than -1 adds an exact type filter; since the value is an int,
                // only digits reach the SQL.
                int pointCardType = context.GetIntFromQueryString("cardtype");
                if (pointCardType != -1)
                {
                    SqlCondition += " AND PointCard_Type='" + pointCardType + "'";
                    IfSearch = true;
                }

                // On a direct visit the list starts one month back on Got_Date, and the box shows
                // the same invariant yyyy-MM-dd text.
                if (Request.QueryString["issearch"] == null)//首次进入则加入起始查询时间限制
                {
                    txtBeginDate.Text = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd",
                        System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Got_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else//非首次进入
                {
                    // Both values pass through SecurityHelper first; the keyword also gets its
                    // quotes doubled before it is placed in a literal.
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchfield = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword only counts together with a search field; either one alone adds no
                    // condition.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchfield))
                    {
                        SqlCondition += " AND";
                        txtKeyWords.Text = keywords;
                        string sqlKeywords = keywords.Replace("'", "''");

                        string searchCol = "";
                        if (!string.IsNullOrEmpty(searchfield))
                        {
                            // Field code 1 is the only known code and maps to PointCard_Name; any
                            // other code throws, so no other column name can reach the SQL.
                            if (searchfield == "1")
                            {
                                searchCol = "PointCard_Name";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchfield);
                            }
                        }
                        SqlCondition += " " + searchCol;

                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // Search type 2 compares for equality, while type 1 or no type wraps the
                        // keyword in %; for example, keyword gold gives PointCard_Name LIKE
                        // '%gold%'.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                                SqlCondition += " LIKE '%" + sqlKeywords + "%'";
                            else if (searchType == "2")
                                SqlCondition += " ='" + sqlKeywords + "'";
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + sqlKeywords + "%'";
                        }
                        // An unknown field value leaves the list with no selection instead of
                        // failing the page.
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchfield).Selected = true;
                        }
                        catch { }
                        IfSearch = true;
                    }

                    string beginDate = Request.QueryString["begindate"];
                    // Only text that DataValidator accepts as a date is added as the lower bound
                    // and shown in the box.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Got_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end day is made exclusive on the next day, so a card got at any time
                        // on the chosen end day still matches.
                        DateTime endDay = DateTime.Parse(endDate);
                        string queryEndDate = endDay.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Got_Date<'" + queryEndDate + "'";
                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }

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
                }

                // The count and the total use the same finished condition, so the total covers
                // every matching row across all pages, not only the page shown.
                RdCnt = member.GetPointCardDataListCnt(SqlCondition, memberID);

                decimal totalCharges = 0.0m;
                // The total comes back through the out parameter and is then kept in view state.
                member.GetTotalPointCardChargeAmount(SqlCondition, out totalCharges);
                TotalCharges = totalCharges;
            }
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // The SQL2000 branch casts RID to int so rows sort numerically rather than as
                // text.
                string sqlOrderBy = FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                DataTable dt = member.GetPointCardDataList(currPage, PageSize, memberID, SqlCondition, sqlOrderBy);
                BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception exp)
            {
                // The error text goes to result, and false stops Act from rendering the repeater.
                result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }
        }
        /// <summary>
        /// 行内操作
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo loads the requested page and returns the repeater's rendered markup in
            // result.
            if (actName == "PageTo")
            {
                if (!LoadMainData(Int32.Parse(pageIndex)))
                    return;
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
            }
            else
            {
                // Other actions expect customArg as ids$file; an empty ids part ends the response
                // with an ERROR| text.
                string[] argParts = customArg.Split('$');
                string strFile = argParts[1];
                string strIDs = argParts[0];

                if (strIDs.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
            }
        }
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            // cardtype is copied from the current URL because the form has no control for it, so
            // the card type filter stays in place through searches.
            string card_type = Request.QueryString["cardtype"];

            // A box that still holds the tooltip text counts as an empty keyword.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();//搜索关键词
            string searchfield = ddlSearchField.SelectedValue;//搜索字段
            string seachtype = "1";//搜索方式
            //发放日期规则
            string dateRule = ddlDateRule.SelectedValue;
            //发放起始日期
            string beginDate = txtBeginDate.Text.Trim();
            //发放截至日期
            string endDate = txtEndDate.Text.Trim();
            // Only the keyword is URL-encoded because it is free text; issearch=1 makes the reload
            // take the search branch of Page_Load.
            string url = "memberid=" + memberID + "&cardtype=" + card_type + "&keywords=" + Server.UrlEncode(keywords) +
                "&searchfield=" + searchfield + "&seachtype=" + seachtype +
                "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";

            // A pagesize already in the URL is carried over so the page size survives the search.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
                url += "&pagesize=" + Request.QueryString["pagesize"];
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
            return;
        }

        /// <summary>
        /// Gives the base pager the repeater that holds the rows.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }

        /// <summary>
        /// 格式化有效期
        /// </summary>
        /// <param name="expireDate">有效期</param>
        /// <param name="pointCardType">卡类别</param>
        /// <returns></returns>
        protected string FormatExpireDate(string expireDate, string pointCardType)
        {
            // FreeConsume cards are shown as never expiring whatever their stored date; the card
            // type arrives as the enum's integer in string form, so it is compared as text.
            if (pointCardType == ((int)PointCardType.FreeConsume).ToString())
            {
                return "永不过期";
            }
            return expireDate;
        }
    }
}
