/*
 * Shows order counts per calendar month over a date range, by default January 1 of this year
 * through today. On the first request only, Page_Load builds a Create_Date filter, either from
 * that default or from the begindate, enddate and daterule query-string values written by the
 * search button's redirect. It fetches monthly counts from Stat, emits one row per month in the
 * range with the matched count or 0, and binds the rows to rpMain. Searching always goes through a
 * redirect carrying issearch=1, so each search arrives as a new first request.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Business.Query;
using PRINENOR.Controls;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.Modules.Shop.Core.Business;
using PRINENOR.Modules.Shop.WebBase;
using System.Globalization;
using PRINENOR.FX.WebBase;

namespace PRINENOR.Modules.Shop.Admin.query
{
    /// <summary>
    /// 功能：ADMIN - 每月订单数量统计
    /// </summary>
    public partial class ordercount_stat_bymonth : BasePage_Edit
    {
        Stat statObj = new Stat();
        /// <summary>
        /// Holds the month rows bound to rpMain, built with the schema of the Stat result.
        /// </summary>
        public DataTable dtbData;

        #region 绑定一级内容
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Always true, so every later filter can be appended as " AND ..." regardless of
                // which ones were added before it.
                string SqlCondition = "1>0";
                DateTime beginDate;
                DateTime endDate;

                if (Request.QueryString["issearch"] == null)
                {
                    DateTime today = DateTime.Today;
                    // Without issearch the range is the current year so far: on any day in June it
                    // covers January 1 through that day.
                    beginDate = new DateTime(today.Year, 1, 1);
                    endDate = DateTime.Today;

                    txtBeginDate.Text = beginDate.ToString("yyyy-MM-dd");
                    txtEndDate.Text = endDate.ToString("yyyy-MM-dd");

                    //注意，这两个相互比较的日期段，必须格式化成一样格式式的，否则sql语句的比较会出问题
                    string convertBeginDateString = beginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    // Exclusive bound one day past the end date, so orders made at any time on the
                    // end day are still counted.
                    DateTime convertEndDate = endDate.AddDays(1);
                    string convertEndDateString = convertEndDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    //比较日期段
                    SqlCondition += " AND Create_Date>='" + convertBeginDateString + "' AND Create_Date<'" + convertEndDateString + "'";
                }
                else
                {
                    string begindate = Request.QueryString["begindate"];
                    // The begin value is appended and displayed exactly as passed once
                    // DataValidator.IsDateTime accepts it; a missing or rejected value adds no
                    // lower bound to the filter.
                    if (!String.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        SqlCondition += " AND Create_Date>='" + begindate + "'";
                        txtBeginDate.Text = begindate;
                    }

                    string enddate = Request.QueryString["enddate"];
                    if (!String.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        DateTime convertEndDate = DateTime.Parse(enddate);
                        // Example: an end date of March 10 yields Create_Date < March 11 in
                        // yyyy-MM-dd form.
                        string convertEndDateString = convertEndDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        SqlCondition += " AND Create_Date<'" + convertEndDateString + "'";
                        txtEndDate.Text = enddate;

                    }

                    string daterule = context.GetStringFromQueryString("daterule");
                    if (!String.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            // FindByValue gives null when no item has this value; the exception is
                            // caught and the list is left with no selection.
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch
                        {
                        }
                    }


                }

                #region 订单数信息统计按月统计

                // Stat receives the filter text as built; its rows are later read only through the
                // Create_Date and TotalCount columns.
                DataTable tbl = statObj.Get_OrderCount_ByMonth_DataList(SqlCondition);
                // Clone takes only the schema, so dtbData starts with no rows.
                dtbData = tbl.Clone();

                bool existFlag;
                // Months are stepped from the first day of the begin month; an empty or
                // unparsable begin falls back to January 1 of this year.
                if (!DateTime.TryParse(txtBeginDate.Text.Trim(), out beginDate))
                {
                    beginDate = new DateTime(DateTime.Today.Year, 1, 1);
                }
                endDate = beginDate;
                try
                {
                    endDate = DateTime.Parse(txtEndDate.Text.Trim());
                }
                catch
                {
                    // Unparsable end text falls back to today; an end before the first day of the
                    // begin month makes the loop add no rows.
                    endDate = DateTime.Today;
                }

                // Every month up to the end date's month is listed. For example, begin 01-20 and
                // end 03-10 list January, February and March.
                for (DateTime tempDate = new DateTime(beginDate.Year, beginDate.Month, 1); tempDate <= endDate; tempDate = tempDate.AddMonths(1))
                {
                    // Stat rows are matched on the year-qualified text yyyy.MM, so the same month
                    // in two different years is kept apart.
                    string tempDateStr = tempDate.ToString("yyyy.MM", CultureInfo.InvariantCulture);
                    // Only the two-digit month is shown, such as 03, so a range crossing a year
                    // boundary lists month labels without their year.
                    string yue = tempDate.ToString("MM", CultureInfo.InvariantCulture);
                    DataRow dtw = dtbData.NewRow();
                    existFlag = false;
                    foreach (DataRow dr in tbl.Rows)
                    {
                        string Create_Date = dr["Create_Date"].ToString();

                        string TotalCount = dr["TotalCount"].ToString();

                        // The first matching row supplies the count and stops the scan of tbl for
                        // this month.
                        if (tempDateStr == Create_Date)
                        {
                            existFlag = true;
                            dtw["Create_Date"] = yue;
                            dtw["TotalCount"] = TotalCount;
                            dtbData.Rows.Add(dtw);
                            break;
                        }
                    }

                    // Months with no match get a row with TotalCount 0, so every month of the
                    // range appears in the output.
                    if (existFlag == false)
                    {
                        dtw["Create_Date"] = yue;
                        dtw["TotalCount"] = "0";
                        dtbData.Rows.Add(dtw);
                    }
                }

                rpMain.DataSource = dtbData;
                rpMain.DataBind();

                #endregion

            }
        }
        #endregion

        #region 筛选商品
        /// <summary>
        /// 搜索按钮响应
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // The redirect passes the form values in the query string and ends this request;
            // Page_Load then reads them in its issearch branch.
            string dateruleID = ddlDateRule.SelectedValue;
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();

            string parms = "begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + dateruleID + "&issearch=1";
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + parms, true);
        }
        #endregion
    }
}
