/*
 * Lists a member's consumption records page by page, together with totals. On the first
 * non-postback load it builds a SQL filter from the member ID plus either a default six-month
 * range or the keyword and date values in the query string. It then counts the matching rows and
 * keeps the filter, the paging figures and the member ID in hidden fields, and stores the three
 * amount totals in ViewState. A request with act=PageTo writes the output of PageTo. LoadMainData
 * returns one page of records with myRepeater rendered as HTML.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.MembershopMobile.WebBase;

namespace PRINENOR.Modules.MembershopMobile.member.memberinfo
{
    /// <summary>
    /// 中台会员消费记录-列表
    /// </summary>
    public class member_consume_list : BasePage_EditList_Pager_NoFresh_Model1
    {
        #region 页面参数

        protected string memberID;

        /// <summary>
        /// 会员信息
        /// </summary>
        public MemberBasicInfo memberInfo;

        ChargeMaster chargeBook = new ChargeMaster();

        #endregion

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
                // act is matched case-sensitively: only the exact value PageTo writes data and
                // ends the response. Any other value gets an unknown-parameter message through
                // ResponseError.
                switch (act)
                {
                    case "PageTo":
                        result = this.PageTo();
                        Response.Write(result);
                        Response.End();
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

            memberID = context.GetStringFromQueryString("memberid");
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            // The member is loaded on every request without act, postbacks included, so memberInfo
            // is set whenever the page renders.
            memberInfo = Member.GetEntity(memberID);

            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // Single quotes in the member ID are doubled inside the literal, so an ID a'b
                // becomes MemberID='a''b'.
                SqlCondition = "MemberID='" + (memberID ?? string.Empty).Replace("'", "''") + "'";

                // Without issearch the list covers the last six months: today minus six months
                // becomes a Consume_Date>= bound. The label shows that day as MM.dd followed by ~
                // and a fixed text for the open end.
                if (Request.QueryString["issearch"] == null)
                {
                    DateTime factDate = DateTime.Today;
                    DateTime sixMonthsMinusTenDaysAgoDate = factDate.AddMonths(-6);

                    string strBeginDate = sixMonthsMinusTenDaysAgoDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Consume_Date>='" + strBeginDate + "'";
                    this.IfSearch = true;
                    ltStatDateRange.Text = DateHelper.GetShortDateString(sixMonthsMinusTenDaysAgoDate, "MM.dd") + " ~ 当前";
                }
                else
                {
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    // searchField is fixed at 1, so whether the keyword filter applies depends
                    // only on keywords being non-empty.
                    string searchField = "1";
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        // The keywords are matched anywhere inside Merchant_BizNo and copied into
                        // both keyword boxes, so the search form shows what was searched.
                        this.SqlCondition += " AND (Merchant_BizNo LIKE '%" + keywords + "%')";
                        this.txtKeywords.Text = keywords;
                        txtKeywords2.Text = keywords;
                        this.IfSearch = true;
                    }

                    string strBeginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(strBeginDate) && DataValidator.IsDateTime(strBeginDate))
                    {
                        // The begin date is added only after DataValidator accepts it. The raw
                        // query text goes into the condition, while the label shows the date
                        // reformatted as yyyy.MM.dd.
                        this.SqlCondition += " AND Consume_Date>='" + strBeginDate + "'";
                        this.IfSearch = true;

                        ltStatDateRange.Text = DateTime.Parse(strBeginDate).ToString("yyyy.MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                        txtBeginDate.Text = strBeginDate;
                    }

                    string strEndDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(strEndDate) && DataValidator.IsDateTime(strEndDate))
                    {
                        // The end bound is the day after the chosen end date and is exclusive, so
                        // records at any time on the end day are kept: an end date of day D gives
                        // Consume_Date<'D+1'.
                        DateTime eDate = DateTime.Parse(strEndDate).AddDays(1);
                        string endDate = eDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Consume_Date<'" + endDate + "'";
                        this.IfSearch = true;

                        ltStatDateRange.Text += " ~ " + DateTime.Parse(strEndDate).ToString("MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                        txtEndDate.Text = strEndDate;
                    }

                    // When begin and end are the same valid date, the range label is replaced:
                    // today's date shows a fixed text for today, and any other single day shows
                    // just MM.dd.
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
                }

                // The count and the totals use the same final SqlCondition as the list, so the
                // totals cover the whole filtered set, not just the visible page.
                this.RdCnt = Member.GetConsumeDataListCnt(SqlCondition, memberID);
                this.PageCnt = base.GetPageCount(this.RdCnt, PageSize);

                // This block runs only on the first load, and act requests return before it. Its
                // results persist only through these hidden fields and the ViewState totals below.
                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = this.RdCnt.ToString();
                hfPageCnt.Value = this.PageCnt.ToString();
                hfPageSize.Value = this.PageSize.ToString();
                hfCustomArgs.Value = memberID;

                decimal totalConsumeAmount = 0.0M;
                decimal totalPayAmount = 0.0M;
                decimal totalDiscountAmount = 0.0M;

                Member.GetTotalConsumeAmount(SqlCondition, memberID, out totalConsumeAmount, out totalPayAmount, out totalDiscountAmount);
                this.TotalConsumeAmount = totalConsumeAmount;
                this.TotalPayAmount = totalPayAmount;
                this.TotalDiscountAmount = totalDiscountAmount;
            }
        }

        /// <summary>
        /// Each total is kept in ViewState so it survives postbacks; Convert.ToDecimal turns a
        /// missing entry into 0.
        /// </summary>
        protected decimal TotalConsumeAmount
        {
            get { return Convert.ToDecimal(this.ViewState["TotalConsumeAmount"]); }
            set { this.ViewState["TotalConsumeAmount"] = value; }
        }
        protected decimal TotalDiscountAmount
        {
            get { return Convert.ToDecimal(this.ViewState["TotalDiscountAmount"]); }
            set { this.ViewState["TotalDiscountAmount"] = value; }
        }
        protected decimal TotalPayAmount
        {
            get { return Convert.ToDecimal(this.ViewState["TotalPayAmount"]); }
            set { this.ViewState["TotalPayAmount"] = value; }
        }

        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                // The member ID comes from the customArgs request value, not from the memberid
                // query value read in Page_Load. Page_Load puts the member ID into hfCustomArgs on
                // the first load.
                string memberID = base.Request["customArgs"];
                // On SQL2000, RID is cast to int before the descending sort; other database
                // versions sort on RID directly.
                string OrderBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable dt = Member.GetConsumeDataList(currPage, PageSize, memberID, SqlCondition, OrderBy);
                base.BindDataAndPager(currPage, dt);

                // On success the result is the bound repeater rendered as an HTML string. Any
                // exception returns its message as the result, with false.
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);

                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }
        #region 页面控件声明

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtKeywords;
        protected System.Web.UI.WebControls.Repeater myRepeater;

        protected System.Web.UI.WebControls.HiddenField hfRdCnt;
        protected System.Web.UI.WebControls.HiddenField hfPageSize;
        protected System.Web.UI.WebControls.HiddenField hfPageCnt;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        protected System.Web.UI.WebControls.HiddenField hfSQLCondition;
        protected System.Web.UI.WebControls.HiddenField hfCustomArgs;

        protected System.Web.UI.WebControls.Literal ltStatDateRange;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected PRINENOR.Controls.TextBox txtKeywords2;
        #endregion

        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }
    }
}
