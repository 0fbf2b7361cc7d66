/*
 * Shows, for an admin, how many orders were created on each day of a date range. On the first
 * request, Page_Load builds a SQL filter on Create_Date. The filter comes either from the default
 * last seven days or from the begindate, enddate and daterule query-string values. It then asks
 * Stat for per-day counts and lays out one row per calendar day, filling in 0 where the query
 * returned nothing, before binding the repeater. The search button never queries itself: it
 * redirects back to this page with the form values and issearch=1, so every search is a fresh
 * first request that takes the query-string path.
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
    /// 功能：ADMIN - 每日订单数量统计
    /// </summary>
    public partial class ordercount_stat_byday : BasePage_Edit
    {
        Stat statObj = new Stat();
        /// <summary>
        /// Filled by Page_Load with one row per day of the range, using the column layout of the
        /// Stat result.
        /// </summary>
        public DataTable dtbData;

        #region 绑定一级内容
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request builds and binds; the search button's postback is answered by
            // a redirect instead.
            if (!Page.IsPostBack)
            {
                // Always-true seed, so each filter below can be appended as " AND ..." whether or
                // not an earlier one was added.
                string SqlCondition = "1>0";
                DateTime beginDate = DateTime.Today;
                DateTime endDate = DateTime.Today;

                // No issearch parameter means a plain visit: the range is the seven days ending
                // today, that is today minus 6 through today.
                if (Request.QueryString["issearch"] == null)
                {
                    DateTime today = DateTime.Today;
                    beginDate = today.AddDays(-6);
                    endDate = DateTime.Today;

                    txtBeginDate.Text = beginDate.ToString("yyyy-MM-dd");
                    txtEndDate.Text = endDate.ToString("yyyy-MM-dd");

                    //注意，这两个相互比较的日期段，必须格式化成一样格式式的，否则sql语句的比较会出问题
                    string convertBeginDateString = beginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    // The upper bound is exclusive and one day later, so orders made at any time
                    // on the end day still satisfy Create_Date < next day.
                    DateTime convertEndDate = endDate.AddDays(1);
                    string convertEndDateString = convertEndDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    //比较日期段
                    SqlCondition += " AND Create_Date>='" + convertBeginDateString + "' AND Create_Date<'" + convertEndDateString + "'";
                }
                else
                {
                    string begindate = Request.QueryString["begindate"];
                    // A begin date is used only when present and accepted by
                    // DataValidator.IsDateTime; it is appended and shown exactly as passed,
                    // without reformatting.
                    if (!String.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        SqlCondition += " AND Create_Date>='" + begindate + "'";
                        txtBeginDate.Text = begindate;
                    }

                    string enddate = Request.QueryString["enddate"];
                    if (!String.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        DateTime convertEndDate = DateTime.Parse(enddate);
                        // Example: an end date of March 10 becomes the bound Create_Date < March
                        // 11, written as yyyy-MM-dd.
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
                            // FindByValue returns null for a value no item has; the resulting
                            // exception is swallowed, and the list is left with no selection after
                            // ClearSelection.
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                }

                #region 订单数信息统计按日统计

                // Stat receives the filter text as built; each returned row is then read through
                // its Create_Date and TotalCount columns.
                DataTable tbl = statObj.Get_OrderCount_ByDay_DataList(SqlCondition);
                // Clone copies only the columns, so dtbData starts with no rows but the same
                // schema.
                dtbData = tbl.Clone();
                bool existFlag;
                // The days to list come from the text boxes, not the SQL filter; an empty or
                // unparsable begin box starts the list six days before today, even when the filter
                // has no lower bound.
                if (!DateTime.TryParse(txtBeginDate.Text.Trim(), out beginDate))
                {
                    beginDate = DateTime.Today.AddDays(-6);
                }
                endDate = beginDate;
                // Unparsable end text falls back to today; if the end lands before the begin, the
                // loop adds no rows and the repeater is empty.
                try
                {
                    endDate = DateTime.Parse(txtEndDate.Text.Trim());
                }
                catch
                {
                    endDate = DateTime.Today;
                }

                for (DateTime tempDate = beginDate; tempDate <= endDate; tempDate = tempDate.AddDays(1))
                {
                    // Days are matched by text: a Stat row counts for this day only if its
                    // Create_Date prints exactly as MM.dd, such as 03.07.
                    string tempDateStr = tempDate.ToString("MM.dd", CultureInfo.InvariantCulture);
                    DataRow dtw = dtbData.NewRow();
                    existFlag = false;
                    foreach (DataRow dr in tbl.Rows)
                    {
                        string Create_Date = dr["Create_Date"].ToString();

                        string TotalCount = dr["TotalCount"].ToString();

                        // The first matching row supplies the count; later rows with the same
                        // label are not read.
                        if (tempDateStr == Create_Date)
                        {
                            existFlag = true;
                            dtw["Create_Date"] = tempDateStr;
                            dtw["TotalCount"] = TotalCount;
                            dtbData.Rows.Add(dtw);
                            break;
                        }
                    }

                    // Days with no match still get a row with TotalCount 0, so the output has
                    // exactly one row per day of the range.
                    if (existFlag == false)
                    {
                        dtw["Create_Date"] = tempDateStr;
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
            // Carries the form values over in the query string; the redirect with true ends this
            // request, and the next request rebuilds the list through the issearch branch of
            // Page_Load.
            string dateruleID = ddlDateRule.SelectedValue;
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();

            string parms = "begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + dateruleID + "&issearch=1";
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + parms, true);
        }
        #endregion
    }
}
