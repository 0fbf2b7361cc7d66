/*
 * Builds the monthly order-count report on the first request. The range comes from the begindate
 * and enddate query values, or defaults to this year up to today, and becomes a Create_Date filter
 * for the Stat object's monthly count query. Each month of the range gets one row, labelled by its
 * two-digit month. The row holds the fetched count whose yyyy.MM label matches, or 0 when none
 * does. The counts are summed into totalCount and bound to the repeater; a postback does nothing.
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
using PRINENOR.Utils;
using System.Globalization;




namespace PRINENOR.Modules.MembershopMobile.query.shop
{
    /// <summary>
    /// H5商城端—统计—每月订单数
    /// </summary>
    public partial class ordercount_stat_bymonth : BasePage_Admin
    {
        /// <summary>
        /// Business object whose monthly count query takes the filter text built in Page_Load and
        /// returns rows only for months with orders.
        /// </summary>
        private PRINENOR.Modules.Shop.Core.Business.Query.Stat statObj = new Shop.Core.Business.Query.Stat();
        /// <summary>
        /// Public so the markup can read it; one row per month of the range, zeros included.
        /// </summary>
        public DataTable dtbData;
        /// <summary>
        /// Integer sum of TotalCount over dtbData, taken after the gaps are filled.
        /// </summary>
        public int totalCount = 0;
        public int RdCnt = 0;



        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                //查询条件
                string strWhere = "1>0";

                // strWhere starts as the always-true 1>0 so each condition can be appended with
                // AND. Without issearch the default range applies; otherwise begindate and enddate
                // decide the bounds.
                if (base.Request.QueryString["issearch"] == null)
                {
                    #region 首次访问本页面（无查询条件）

                    //指定默认的统计日期区间
                    DateTime beginDate = DateTime.Today;
                    DateTime endDate = DateTime.Today;

                    //默认统计日期=今年的统计数据
                    beginDate = new DateTime(beginDate.Year, 1, 1);// 今年第一天

                    // The month loop reads these boxes back, so both must hold the range.
                    this.txtBeginDate.Text = beginDate.ToString("yyyy-MM-dd");
                    this.txtEndDate.Text = endDate.ToString("yyyy-MM-dd");

                    string strBegin = beginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    string strEnd = endDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // The upper bound is tomorrow and exclusive, so orders placed at any time
                    // today are counted.
                    strWhere += " AND Create_Date>='" + strBegin + "' AND Create_Date<'" + strEnd + "'";
                    ltStatDateRange.Text = PRINENOR.Utils.DateHelper.GetShortDateString(beginDate, "yyyy.MM.dd") + " ~ " + PRINENOR.Utils.DateHelper.GetShortDateString(endDate, "yyyy.MM.dd");
                    #endregion
                }
                else
                {
                    #region 非首次访问本页面（有查询条件）
                    string strBegin = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(strBegin) && PRINENOR.Utils.DataValidator.IsDateTime(strBegin))
                    {
                        // The time of day is kept, so a begindate with a time leaves out earlier
                        // orders that day.
                        strWhere += " AND Create_Date>='" + DateTime.Parse(strBegin).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                        this.txtBeginDate.Text = strBegin;
                        ltStatDateRange.Text = PRINENOR.Utils.DateHelper.GetShortDateString(DateTime.Parse(strBegin), "yyyy.MM.dd");
                    }

                    string strEnd = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(strEnd) && PRINENOR.Utils.DataValidator.IsDateTime(strEnd))
                    {
                        DateTime dtEndDate = DateTime.Parse(strEnd);
                        // The next day with the time dropped becomes an exclusive bound, so the
                        // whole end day counts.
                        strEnd = dtEndDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        strWhere += " AND Create_Date<'" + strEnd + "'";
                        // The raw value goes into the box so the loop ends on the chosen date, not
                        // the shifted one.
                        this.txtEndDate.Text = Request.QueryString["enddate"];
                        ltStatDateRange.Text += " ~ " + PRINENOR.Utils.DateHelper.GetShortDateString(DateTime.Parse(Request.QueryString["enddate"]), "yyyy.MM.dd");
                    }

                    string strDateRule = context.GetStringFromQueryString("daterule");
                    #endregion
                }

                // Rows are matched by their Create_Date text against a yyyy.MM label; rows in any
                // other form fill no month.
                DataTable dtb = statObj.Get_OrderCount_ByMonth_DataList(strWhere);
                // Clone gives an empty table with the source columns, filled below in month order.
                dtbData = dtb.Clone();

                //根据显示的初始日期与结束日期，补足所有那些没有订单数的月份行（与空行）
                //开始日期，要注意取值不要感受日文格式影响
                DateTime dtStart;
                // If begindate was missing or invalid, this box still holds its markup value; when
                // that does not parse, the start falls back to the first day of this year.
                if (!DateTime.TryParse(txtBeginDate.Text.Trim(), out dtStart))
                {
                    dtStart = new DateTime(DateTime.Today.Year, 1, 1);
                }

                //结束日期，要注意取值不要感受日文格式影响
                DateTime dtEnd = dtStart;
                // An unparsable end box falls back to today; the start value assigned above is
                // always replaced.
                try
                {
                    dtEnd = DateTime.Parse(txtEndDate.Text.Trim());
                }
                catch
                {
                    dtEnd = DateTime.Today;
                }

                // Steps from the first day of the begin month one month at a time.
                // Example: 01-31 to 03-15 gives Jan, Feb and Mar.
                for (DateTime currentDay = new DateTime(dtStart.Year, dtStart.Month, 1); currentDay <= dtEnd; currentDay = currentDay.AddMonths(1))
                {
                    // yyyy.MM is used only for matching, so the same month in different years
                    // stays apart; the row itself shows only MM.
                    string strYearMonth = currentDay.ToString("yyyy.MM", CultureInfo.InvariantCulture);
                    string strMonth = currentDay.ToString("MM", CultureInfo.InvariantCulture);

                    DataRow row = dtbData.NewRow();
                    bool isFind = false;
                    foreach (DataRow rowSource in dtb.Rows)
                    {
                        string strShowDate = rowSource["Create_Date"].ToString();
                        // Counts are carried over as text; the sum below needs each stored value
                        // to convert with Convert.ToInt32.
                        string strTotalCount = rowSource["TotalCount"].ToString();
                        if (strYearMonth == strShowDate)
                        {
                            isFind = true;
                            row["Create_Date"] = strMonth;
                            row["TotalCount"] = strTotalCount;

                            dtbData.Rows.Add(row);
                            break;
                        }
                    }
                    // Months with no fetched row get a count of 0 so the list has no gaps.
                    if (!isFind)
                    {
                        row["Create_Date"] = strMonth;
                        row["TotalCount"] = "0";
                        dtbData.Rows.Add(row);
                    }
                }


                #region 合计
                // Every row holds a count set above; e.g. 3, 0 and 5 give a totalCount of 8.
                if (dtbData != null && dtbData.Rows.Count > 0 && dtbData.Rows[0]["TotalCount"] != DBNull.Value)
                {
                    foreach (DataRow rwTmp in dtbData.Rows)
                    {
                        int count = Convert.ToInt32(rwTmp["TotalCount"]);
                        this.totalCount = this.totalCount + count;
                    }
                }

                #endregion

                //用于界面显示
                this.RdCnt = dtbData.Rows.Count;
                // Bound after totalCount and RdCnt are set, so the page shows the final values.
                rpMain.DataSource = dtbData;
                rpMain.DataBind();
            }
        }
    }
}
