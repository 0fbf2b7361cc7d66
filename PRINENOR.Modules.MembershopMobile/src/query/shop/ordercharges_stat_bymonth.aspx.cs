/*
 * Builds the monthly sales-total report on the first request. The range comes from begindate and
 * enddate in the query string, or defaults to the first day of this year through today, and
 * becomes a Create_Date filter for the Stat object's monthly query. Each month of the range gets
 * one row, labelled by its two-digit month. The row holds the fetched total whose yyyy.MM label
 * matches, or 0.00 when none does. The rows are summed into totalCharges and bound to the
 * repeater, and a postback does nothing.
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
    /// H5商城端—统计—每月交易总额
    /// </summary>
    public partial class ordercharges_stat_bymonth : BasePage_Admin
    {
        /// <summary>
        /// Business object whose monthly query takes the filter text built in Page_Load and returns
        /// totals only for months that have data.
        /// </summary>
        private PRINENOR.Modules.Shop.Core.Business.Query.Stat statObj = new Shop.Core.Business.Query.Stat();
        /// <summary>
        /// Public so the markup can read it; one row per month of the range, including empty
        /// months.
        /// </summary>
        public DataTable dtbData;
        /// <summary>
        /// Sum of TotalCharges over dtbData after the gaps are filled.
        /// </summary>
        public decimal totalCharges = 0;
        public int RdCnt = 0;



        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                //查询条件
                string strWhere = "1>0";


                // strWhere starts as the always-true 1>0 so each condition can be appended with
                // AND. Without issearch the year-to-date default applies; with it, only begindate
                // and enddate set the bounds.
                if (base.Request.QueryString["issearch"] == null)
                {
                    #region 首次访问本页面（无查询条件）

                    //指定默认的统计日期区间
                    DateTime beginDate = DateTime.Today;
                    DateTime endDate = DateTime.Today;

                    //默认统计日期=今年的统计数据
                    beginDate = new DateTime(beginDate.Year, 1, 1);// 今年第一天

                    // The month loop reads the range back from these boxes, so both must be set
                    // here.
                    this.txtBeginDate.Text = beginDate.ToString("yyyy-MM-dd");
                    this.txtEndDate.Text = endDate.ToString("yyyy-MM-dd");

                    string strBegin = beginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // The exclusive upper bound is tomorrow, so orders at any time today are
                    // counted.
                    string strEnd = endDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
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
                        // The parsed value keeps its time of day, so a begindate with a time
                        // leaves out earlier orders that day.
                        strWhere += " AND Create_Date>='" + DateTime.Parse(strBegin).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                        this.txtBeginDate.Text = strBegin;
                        // The label starts here with the year shown; the end branch appends to it.
                        ltStatDateRange.Text = PRINENOR.Utils.DateHelper.GetShortDateString(DateTime.Parse(strBegin), "yyyy.MM.dd");
                    }

                    string strEnd = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(strEnd) && PRINENOR.Utils.DataValidator.IsDateTime(strEnd))
                    {
                        DateTime dtEndDate = DateTime.Parse(strEnd);
                        // The end becomes the next day with its time dropped by the format, and
                        // the bound is exclusive, so the whole end day counts.
                        strEnd = dtEndDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        strWhere += " AND Create_Date<'" + strEnd + "'";
                        // The raw value goes into the box so the month loop stops at the chosen
                        // end date.
                        this.txtEndDate.Text = Request.QueryString["enddate"];
                        ltStatDateRange.Text += " ~ " + PRINENOR.Utils.DateHelper.GetShortDateString(DateTime.Parse(Request.QueryString["enddate"]), "yyyy.MM.dd");
                    }

                    string strDateRule = context.GetStringFromQueryString("daterule");
                    #endregion
                }

                // Fetched rows are matched by comparing their Create_Date text with a yyyy.MM
                // label, so only rows in that form fill a month.
                DataTable dtb = statObj.Get_OrderCharges_ByMonth_DataList(strWhere);
                // Clone copies the schema only; the rows are added month by month below.
                dtbData = dtb.Clone();

                //根据显示的初始日期与结束日期，补足所有那些没有订单数的月份行（与空行）
                //开始日期，要注意取值不要感受日文格式影响
                DateTime dtStart;
                // Month rows are built from the text boxes, not from the query string; an empty or
                // unparsable begin box falls back to the first day of this year.
                if (!DateTime.TryParse(txtBeginDate.Text.Trim(), out dtStart))
                {
                    dtStart = new DateTime(DateTime.Today.Year, 1, 1);
                }

                //结束日期，要注意取值不要感受日文格式影响
                DateTime dtEnd = dtStart;
                try
                {
                    dtEnd = DateTime.Parse(txtEndDate.Text.Trim());
                }
                catch
                {
                    // An unparsable end box falls back to today, overwriting the start value
                    // assigned above.
                    dtEnd = DateTime.Today;
                }

                // Adds one month at a time, starting from the first day of the begin month, so the
                // end month is always included.
                for (DateTime currentDay = new DateTime(dtStart.Year, dtStart.Month, 1); currentDay <= dtEnd; currentDay = currentDay.AddMonths(1))
                {
                    // The year-month label is used only for matching; the row shows just the
                    // month, so a range from November to February shows 11, 12, 01, 02.
                    string strYearMonth = currentDay.ToString("yyyy.MM", CultureInfo.InvariantCulture);
                    string strMonth = currentDay.ToString("MM", CultureInfo.InvariantCulture);

                    DataRow row = dtbData.NewRow();
                    bool isFind = false;
                    foreach (DataRow rowSource in dtb.Rows)
                    {
                        string strShowDate = rowSource["Create_Date"].ToString();
                        // Every scanned row's TotalCharges is converted before the label test, so
                        // each must be convertible to decimal; DBNull throws.
                        string strTotalCharges = Convert.ToDecimal(rowSource["TotalCharges"]).ToString("F2");
                        if (strYearMonth == strShowDate)
                        {
                            isFind = true;
                            row["Create_Date"] = strMonth;
                            row["TotalCharges"] = strTotalCharges;

                            dtbData.Rows.Add(row);
                            break;
                        }
                    }
                    // A month with no fetched row still gets a line with 0.00.
                    if (!isFind)
                    {
                        row["Create_Date"] = strMonth;
                        row["TotalCharges"] = "0.00";
                        dtbData.Rows.Add(row);
                    }
                }


                #region 合计
                // Every row was given a TotalCharges value above; e.g. 100.00, 0.00 and 25.50 sum
                // to 125.50.
                if (dtbData != null && dtbData.Rows.Count > 0 && dtbData.Rows[0]["TotalCharges"] != DBNull.Value)
                {
                    foreach (DataRow rwTmp in dtbData.Rows)
                    {
                        decimal charges = Convert.ToDecimal(rwTmp["TotalCharges"]);
                        this.totalCharges = this.totalCharges + charges;
                    }
                }

                #endregion

                //用于界面显示
                this.RdCnt = dtbData.Rows.Count;
                // Bound after the totals are set, so the page shows the final values.
                rpMain.DataSource = dtbData;
                rpMain.DataBind();
            }
        }

    }
}
