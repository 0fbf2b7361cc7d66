/*
 * Builds the daily sales-total report on the first request. It takes the date range from the
 * begindate and enddate query values, or defaults to the last seven days, and turns it into a
 * Create_Date filter for the Stat object's daily query. It then walks every day of the range: each
 * day gets the fetched total whose MM.dd label matches, or 0.00 when none does. The rows are
 * summed into totalCharges and bound to the repeater. A postback does nothing.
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
    /// H5商城端—统计—每日交易总额
    /// </summary>
    public partial class ordercharges_stat_byday : BasePage_Admin
    {
        /// <summary>
        /// Business object whose daily query takes the filter text built in Page_Load and returns
        /// grouped totals only for days that have data.
        /// </summary>
        private PRINENOR.Modules.Shop.Core.Business.Query.Stat statObj = new Shop.Core.Business.Query.Stat();
        /// <summary>
        /// Public so the markup can read it; holds one row per day of the range, including days
        /// with no orders.
        /// </summary>
        public DataTable dtbData;
        /// <summary>
        /// Sum of TotalCharges over dtbData, taken after the gaps are filled, so added zero rows
        /// change nothing.
        /// </summary>
        public decimal totalCharges = 0;
        /// <summary>
        /// Row count shown on the page; equals the number of days from start to end inclusive.
        /// </summary>
        public int RdCnt = 0;



        protected void Page_Load(object sender, EventArgs e)
        {
            // All work happens on the initial request; Page_Load does nothing on a postback.
            if (!Page.IsPostBack)
            {
                //查询条件
                string strWhere = "1>0";

                // strWhere starts as the always-true 1>0 so each condition can be appended with a
                // leading AND. Without an issearch key the default range is used; with one, only
                // begindate and enddate set the bounds.
                if (base.Request.QueryString["issearch"] == null)
                {
                    #region 首次访问本页面（无查询条件）

                    //指定默认的统计日期区间
                    DateTime beginDate = DateTime.Today;
                    DateTime endDate = DateTime.Today;

                    //默认统计日期=最近7天的统计数据
                    beginDate = DateTime.Today.AddDays(-6);
                    endDate = DateTime.Today;

                    // The day loop below reads the range back from these boxes, so they must hold
                    // it whichever branch runs.
                    this.txtBeginDate.Text = beginDate.ToString("yyyy-MM-dd");
                    this.txtEndDate.Text = endDate.ToString("yyyy-MM-dd");

                    string strBegin = beginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // The upper bound is the day after the end date and is exclusive, so orders at
                    // any time on the end day count: with today the 16th, the filter is >= the
                    // 10th and < the 17th.
                    string strEnd = endDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    strWhere += " AND Create_Date>='" + strBegin + "' AND Create_Date<'" + strEnd + "'";

                    ltStatDateRange.Text = PRINENOR.Utils.DateHelper.GetShortDateString(beginDate, "MM.dd") + " ~ " + PRINENOR.Utils.DateHelper.GetShortDateString(endDate, "MM.dd");

                    #endregion
                }
                else
                {
                    #region 非首次访问本页面（有查询条件）
                    // A begindate that is missing or fails the validator adds no lower bound and
                    // leaves the begin box as it was.
                    string strBegin = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(strBegin) && PRINENOR.Utils.DataValidator.IsDateTime(strBegin))
                    {
                        // The value is written back with its time of day, so a begindate carrying
                        // a time leaves out earlier orders on that day.
                        strWhere += " AND Create_Date>='" + DateTime.Parse(strBegin).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                        this.txtBeginDate.Text = strBegin;
                        // This assignment starts the range label and the end branch appends to it,
                        // so with no valid begin the label opens with the separator.
                        ltStatDateRange.Text = PRINENOR.Utils.DateHelper.GetShortDateString(DateTime.Parse(strBegin), "MM.dd");
                    }

                    string strEnd = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(strEnd) && PRINENOR.Utils.DataValidator.IsDateTime(strEnd))
                    {
                        // The bound becomes the next day with its time dropped by the format, so
                        // the whole end day is included whatever time enddate carried.
                        DateTime dtEndDate = DateTime.Parse(strEnd);
                        DateTime dayAfterEnd = dtEndDate.AddDays(1);
                        strEnd = dayAfterEnd.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        strWhere += " AND Create_Date<'" + strEnd + "'";
                        // The box gets the raw query value, not the shifted one, so the day loop
                        // ends on the chosen day.
                        this.txtEndDate.Text = Request.QueryString["enddate"];
                        ltStatDateRange.Text += " ~ " + PRINENOR.Utils.DateHelper.GetShortDateString(DateTime.Parse(Request.QueryString["enddate"]), "MM.dd");
                    }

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

                // Fetched rows are matched below by comparing their Create_Date text with an MM.dd
                // label, so only rows in that form can fill a day.
                DataTable dtb = statObj.Get_OrderCharges_ByDay_DataList(strWhere);
                // Clone copies the columns but no rows, giving an empty table with the same schema
                // to fill in date order.
                dtbData = dtb.Clone();

                //根据显示的初始日期与结束日期，补足所有那些没有订单数的日期行（与空行）
                //开始日期，要注意取值不要感受日文格式影响
                DateTime dtStart;
                // If begindate was rejected, the box stays empty; the start then falls back to the
                // page's default, six days before today.
                if (!DateTime.TryParse(txtBeginDate.Text.Trim(), out dtStart))
                {
                    dtStart = DateTime.Today.AddDays(-6);
                }

                //结束日期，要注意取值不要感受日文格式影响
                DateTime dtEnd = dtStart;
                // An unparsable end box falls back to today; the start value assigned just above
                // is overwritten either way.
                try
                {
                    dtEnd = DateTime.Parse(txtEndDate.Text.Trim());
                }
                catch
                {
                    dtEnd = DateTime.Today;
                }


                // Inclusive day walk: the 10th to the 16th yields seven rows. An end before the
                // start adds no rows and leaves the total at zero.
                for (DateTime currentDay = dtStart; currentDay <= dtEnd; currentDay = currentDay.AddDays(1))
                {
                    string strShowDate = currentDay.ToString("MM.dd", CultureInfo.InvariantCulture);

                    DataRow row = dtbData.NewRow();
                    bool isFind = false;
                    // Linear search of the fetched rows for each day; the first row with the same
                    // label wins.
                    foreach (DataRow rowSource in dtb.Rows)
                    {
                        string strCreateDate = rowSource["Create_Date"].ToString();
                        // TotalCharges is converted for every row scanned, before the label test,
                        // so each must hold a value Convert.ToDecimal accepts; DBNull throws.
                        string strTotalCharges = Convert.ToDecimal(rowSource["TotalCharges"]).ToString("F2");
                        if (strShowDate == strCreateDate)
                        {
                            isFind = true;
                            row["Create_Date"] = strShowDate;
                            // The total is stored as two-decimal text, so 12.5 becomes 12.50.
                            row["TotalCharges"] = strTotalCharges;

                            dtbData.Rows.Add(row);
                            break;
                        }
                    }
                    // Days with no fetched row still get a line with 0.00, so the list has no
                    // gaps.
                    if (!isFind)
                    {
                        row["Create_Date"] = strShowDate;
                        row["TotalCharges"] = "0.00";
                        dtbData.Rows.Add(row);
                    }
                }


                #region 合计
                // The loop above gave every row a TotalCharges value, and each is read back as a
                // decimal: 12.50 and 0.00 sum to 12.50.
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
                // Binding comes last, so totalCharges and RdCnt are final before the repeater
                // renders.
                rpMain.DataSource = dtbData;
                rpMain.DataBind();


            }
        }
    }
}
