/*
 * Shows daily order counts. On the first GET it builds a Create_Date filter, either from the query
 * string or as the last seven days, and fetches counts through Stat. It then builds one row per
 * calendar day, with zero for days the query did not return, sums the rows into totalCount and
 * binds the repeater. The text boxes hold the chosen range and are parsed again to drive the day
 * loop, so they must be set before the loop runs. A postback does none of this.
 */
using System;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Shop.Core.Business.Query;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Globalization;

namespace PRINENOR.Modules.MembershopMobile.query.shop
{
    public partial class ordercount_stat_byday : PRINENOR.Modules.MembershopMobile.WebBase.BasePage_Admin
    {
        #region Private Methods

        Stat statObj = new Stat();

        #endregion

        #region 数据报表

        /// <summary>
        /// Public so the page markup can read the filled table, the sum and the row count after
        /// Page_Load has run.
        /// </summary>
        public DataTable dtbData = null;
        public int totalCount = 0;
        public int RdCnt;


        #endregion

        #region 页面加载

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                string sqlCondition = "1>0";
                DateTime now = DateTime.Today;
                DateTime startDate = DateTime.Today;
                DateTime endDate = DateTime.Today;
                // Without issearch the range is six days ago through today, which gives seven
                // days.
                if (Request.QueryString["issearch"] == null)
                {
                    startDate = DateTime.Today.AddDays(-6);
                    endDate = DateTime.Today;
                    
                    txtBeginDate.Text = startDate.ToString("yyyy-MM-dd");
                    txtEndDate.Text = endDate.ToString("yyyy-MM-dd");

                    string begindate = startDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The bound is the day after endDate with a strict less-than, so orders from
                    // any time on the last day are counted.
                    string enddate = endDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    sqlCondition += " AND Create_Date>='" + begindate + "' AND Create_Date<'" + enddate + "'";
                    ltStatDateRange.Text = DateHelper.GetShortDateString(startDate, "MM.dd") + " ~ " + DateHelper.GetShortDateString(endDate, "MM.dd");
                }
                else
                {
                    //查询
                    string strbegindate = Request.QueryString["begindate"];
                    // A begindate that is missing or fails IsDateTime adds no lower bound, and the
                    // box keeps its markup value.
                    if (!string.IsNullOrEmpty(strbegindate) && DataValidator.IsDateTime(strbegindate))
                    {
                        sqlCondition += " AND Create_Date>='" + strbegindate + "'";
                        txtBeginDate.Text = strbegindate;
                        ltStatDateRange.Text = DateHelper.GetShortDateString(DateTime.Parse(strbegindate), "MM.dd");
                    }

                    string strenddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(strenddate) && DataValidator.IsDateTime(strenddate))
                    {
                        DateTime dtEndDate = DateTime.Parse(strenddate);
                        // Half-open end: the next day with a strict less-than covers the whole end
                        // day.
                        DateTime dtNextDay = dtEndDate.AddDays(1);
                        string EndDateStr = dtNextDay.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        sqlCondition += " AND Create_Date<'" + EndDateStr + "'";
                        txtEndDate.Text = strenddate;
                        ltStatDateRange.Text += " ~ " + DateHelper.GetShortDateString(DateTime.Parse(strenddate), "MM.dd");
                    }

                    // The match uses the raw query text, so the same date written two ways does
                    // not count as one day. Here strenddate still holds the original text.
                    if (!string.IsNullOrEmpty(strbegindate) && strbegindate.Equals(strenddate) && DataValidator.IsDateTime(strbegindate))
                    {
                        if (strbegindate.Equals(System.DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)))
                        {
                            this.ltStatDateRange.Text = "今天";
                        }
                        else
                        {
                            this.ltStatDateRange.Text = DateHelper.GetShortDateString(DateTime.Parse(strbegindate), "MM.dd");
                        }
                    }

                    string type = this.context.GetStringFromQueryString("daterule");
                }

                // Clone copies only the columns. The day loop below fills dtbData.
                DataTable dt = statObj.Get_OrderCount_ByDay_DataList(sqlCondition);
                //定义
                dtbData = dt.Clone();
                //判断缺失的时间段
                if (!DateTime.TryParse(txtBeginDate.Text.Trim(), out startDate))
                {
                    startDate = DateTime.Today.AddDays(-6);
                }
                endDate = startDate;
                // If the end box does not parse, the end falls back to today. A start later than
                // the end gives no rows.
                try
                {
                    endDate = DateTime.Parse(txtEndDate.Text.Trim());
                }
                catch
                {
                    endDate = DateTime.Today;
                }
                // One row per day, inclusive. Example: 03-01 to 03-07 gives 7 rows.
                for (DateTime dest = startDate; dest <= endDate; dest = dest.AddDays(1))
                {
                    string pickDateString = dest.ToString("MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                    DataRow dr = dtbData.NewRow();
                    bool found = false;
                    foreach (DataRow drinfo in dt.Rows)
                    {
                        string tdate = drinfo["Create_Date"].ToString();
                        string tcount = drinfo["TotalCount"].ToString();
                        // The query must return Create_Date as "MM.dd" text. The key has no year,
                        // so in a range over a year, the same day in two years matches the same
                        // source row.
                        if (pickDateString == tdate)
                        {
                            found = true;
                            dr["Create_Date"] = pickDateString;
                            dr["TotalCount"] = tcount;
                            dtbData.Rows.Add(dr);
                            break;
                        }
                    }
                    if (!found)
                    {
                        dr["Create_Date"] = pickDateString;
                        // Days without orders still get a row with a count of "0", so the list has
                        // no gaps.
                        dr["TotalCount"] = "0";
                        dtbData.Rows.Add(dr);
                    }
                }

                //求和
                if (dtbData != null && dtbData.Rows.Count > 0)
                {
                    // Only row 0 is tested for DBNull before every row is converted and added.
                    if (dtbData.Rows[0]["TotalCount"] != DBNull.Value)
                    {
                        foreach (DataRow drinfo in dtbData.Rows)
                        {
                            int temp = Convert.ToInt32(drinfo["TotalCount"]);
                            totalCount += temp;
                        }
                    }
                }



                // RdCnt counts the day rows built above, not the rows the query returned.
                this.RdCnt = dtbData.Rows.Count;
                this.rpMain.DataSource = dtbData;
                this.rpMain.DataBind();

            }
        }


        #endregion
    }
}
