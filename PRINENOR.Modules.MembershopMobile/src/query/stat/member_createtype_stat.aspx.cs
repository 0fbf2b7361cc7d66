/*
 * Builds a report of member counts from GetMemberCreateTypeDataList over a Create_Date range, with
 * a grand total. On a first request, Page_Load turns either a default seven-day window or
 * begindate/enddate query values into a Create_Date filter. It fills the date text boxes and range
 * label, then passes the filter to the Stat query. Finally it sums the MemberCount column into
 * totalCount, records the row count in RdCnt and binds the table to rpMain.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Query;
using PRINENOR.Utils;
using System.Globalization;




namespace PRINENOR.Modules.MembershopMobile.query.stat
{
    /// <summary>
    /// H5商城端—统计分析—会员来源统计
    /// </summary>
    public partial class member_createtype_stat : BasePage_Admin
    {
        private PRINENOR.Modules.Membershop.Core.Business.Query.Stat statObj = new PRINENOR.Modules.Membershop.Core.Business.Query.Stat();
        public DataTable dtbData;
        /// <summary>
        /// Sum of MemberCount over all returned rows; it stays zero when the first row's value is
        /// DBNull.
        /// </summary>
        public int totalCount = 0;        // 总计
        /// <summary>
        /// Number of rows returned by the query, set on each first load.
        /// </summary>
        public int RdCnt = 0;


        protected void Page_Load(object sender, EventArgs e)
        {
            // Nothing is queried or bound on a postback.
            if (!Page.IsPostBack)
            {
                //查询条件
                string strWhere = "1>0";

                // Without the issearch key the page uses a seven-day default, six days back
                // through today; for example, today 2024-03-10 gives 03.04 to 03.10.
                if (base.Request.QueryString["issearch"] == null)
                {
                    #region 首次访问本页面（无查询条件）

                    //指定默认的统计日期区间
                    DateTime beginDate = DateTime.Today;
                    DateTime endDate = DateTime.Today;

                    // Default range: the 7 days ending today.
                    beginDate = DateTime.Today.AddDays(-6);//默认显示近7天的数据比较合理
                    endDate = DateTime.Today;

                    this.txtBeginDate.Text = Utils.DateHelper.GetShortDateString(beginDate);
                    this.txtEndDate.Text = Utils.DateHelper.GetShortDateString(endDate);

                    #region 合并改造：处理日期跨年问题，要明确知道是几几年的哪几几年


                    // Dates are formatted with the invariant culture, so each SQL literal is
                    // always in yyyy-MM-dd form.
                    string strBegin = beginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // For example, an end of 2024-03-10 gives '2024-03-11', so every time on the
                    // 10th is included.
                    string strEnd = endDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // Filtered on Create_Date, up to but not including the day after the end date.
                    strWhere += " AND Create_Date>='" + strBegin + "' AND Create_Date<'" + strEnd + "'";

                    ltStatDateRange.Text = PRINENOR.Utils.DateHelper.GetShortDateString(beginDate, "MM.dd") + " ~ " + PRINENOR.Utils.DateHelper.GetShortDateString(endDate, "MM.dd");

                    #endregion

                    #endregion
                }
                else
                {
                    #region 非首次访问本页面（有查询条件）
                    // A begin date that is missing or fails IsDateTime adds no lower bound. A
                    // valid one also resets the range label, which the end-date block then appends
                    // to, so this block must run first.
                    string strBegin = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(strBegin) && PRINENOR.Utils.DataValidator.IsDateTime(strBegin))
                    {
                        strWhere += " AND Create_Date>='" + DateTime.Parse(strBegin).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                        this.txtBeginDate.Text = strBegin;
                        ltStatDateRange.Text = PRINENOR.Utils.DateHelper.GetShortDateString(DateTime.Parse(strBegin), "MM.dd");
                    }

                    string strEnd = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(strEnd) && PRINENOR.Utils.DataValidator.IsDateTime(strEnd))
                    {
                        DateTime dtEnd = DateTime.Parse(strEnd);
                        // strEnd is replaced here by the next-day string, so the end bound
                        // includes the whole end day; the text box and label use the raw query
                        // value instead.
                        strEnd = dtEnd.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        strWhere += " AND Create_Date<'" + strEnd + "'";
                        this.txtEndDate.Text = Request.QueryString["enddate"];
                        ltStatDateRange.Text += " ~ " + PRINENOR.Utils.DateHelper.GetShortDateString(DateTime.Parse(Request.QueryString["enddate"]), "MM.dd");
                    }

                    // Same-day ranges show one date, or "今天" for today.
                    if (!string.IsNullOrEmpty(strBegin) && strBegin.Equals(strEnd) && PRINENOR.Utils.DataValidator.IsDateTime(strBegin))
                    {
                        if (strBegin.Equals(DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)))
                        {
                            ltStatDateRange.Text = "今天";
                        }
                        else
                        {
                            ltStatDateRange.Text = PRINENOR.Utils.DateHelper.GetShortDateString(DateTime.Parse(strBegin), "MM.dd");
                        }
                    }

                    string strDateRule = context.GetStringFromQueryString("daterule");
                    #endregion
                }

                // The total is reset before summing, so the sum starts from zero on every load.
                totalCount = 0;
                // Receives the assembled WHERE text, which starts with the always-true seed 1>0 so
                // each filter can be appended with AND.
                dtbData = statObj.GetMemberCreateTypeDataList(strWhere);

                #region 合计
                // The total only runs when row 0 has a MemberCount value; Convert.ToInt32 throws
                // on a DBNull in a later row.
                if (dtbData != null && dtbData.Rows.Count > 0 && dtbData.Rows[0]["MemberCount"] != DBNull.Value)
                {
                    foreach (DataRow rwTmp in dtbData.Rows)
                    {
                        // Each row's MemberCount is added to the total; for example, rows of 3, 5
                        // and 2 give a totalCount of 10.
                        int Count = Convert.ToInt32(rwTmp["MemberCount"]);
                        this.totalCount = this.totalCount + Count;

                    }
                    // The binding inside the if block is repeated unconditionally below, so the
                    // repeater is always bound once the query returns a table.
                    rpMain.DataSource = dtbData;
                    rpMain.DataBind();
                }
                #endregion

                //用于界面显示
                this.RdCnt = dtbData.Rows.Count;
                rpMain.DataSource = dtbData;
                rpMain.DataBind();
            }
        }
    }
}
