/*
 * Builds a table of daily order-charge totals for a date range and binds it to the repeater. On
 * the first GET the range comes from the query string, or defaults to the last seven days. It is
 * appended as Create_Date bounds to an always-true SQL condition, and the statistics query runs on
 * that condition. The result is then spread over every calendar day between the dates in the two
 * text boxes, so days without orders appear as 0.00. The search button only redirects back with
 * the range in the query string, so all filtering happens on that next GET.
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
    /// 功能：ADMIN - 每日订单总额统计
    /// </summary>
    public partial class ordercharges_stat_byday : BasePage_Edit
    {
        /// <summary>
        /// The statistics source. Its daily query returns rows with a Create_Date text and a
        /// TotalCharges sum.
        /// </summary>
        Stat statObj = new Stat();
        /// <summary>
        /// Public so the markup can read it. It is filled only on the first GET and stays null on
        /// postbacks.
        /// </summary>
        public DataTable dtbData;

        #region 绑定一级内容
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // The always-true seed lets each filter be appended with " AND " whether or not
                // another filter came before it.
                string SqlCondition = "1>0";
                DateTime beginDate = DateTime.Today;
                DateTime endDate = DateTime.Today;

                // A missing issearch marks a first visit rather than a redirect from
                // btnSearch_Click.
                if (Request.QueryString["issearch"] == null)
                {
                    DateTime today = DateTime.Today;
                    // The default covers seven days ending today.
                    beginDate = today.AddDays(-6);
                    endDate = DateTime.Today;

                    // The boxes are filled here as well as shown, because the day loop below takes
                    // its range from them.
                    txtBeginDate.Text = beginDate.ToString("yyyy-MM-dd");
                    txtEndDate.Text = endDate.ToString("yyyy-MM-dd");

                    //注意，这两个相互比较的日期段，必须格式化成一样格式式的，否则sql语句的比较会出问题
                    string convertBeginDateString = beginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    // Uses the next midnight as the exclusive end, so the whole end day is
                    // included.
                    DateTime convertEndDate = endDate.AddDays(1);
                    string convertEndDateString = convertEndDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    //比较日期段
                    SqlCondition += " AND Create_Date>='" + convertBeginDateString + "' AND Create_Date<'" + convertEndDateString + "'";
                }
                else
                {
                    string begindate = Request.QueryString["begindate"];
                    // An empty or invalid begin date adds no lower bound, and the box keeps its
                    // markup value.
                    if (!String.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        // The begin text is appended as given, while the end date below is
                        // reparsed and reformatted.
                        SqlCondition += " AND Create_Date>='" + begindate + "'";
                        txtBeginDate.Text = begindate;
                    }

                    string enddate = Request.QueryString["enddate"];
                    if (!String.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        DateTime convertEndDate = DateTime.Parse(enddate);
                        // Moves the bound to the following midnight, so an end day D becomes
                        // Create_Date < D+1 and still counts orders placed late on D.
                        string convertEndDateString = convertEndDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        SqlCondition += " AND Create_Date<'" + convertEndDateString + "'";
                        txtEndDate.Text = enddate;

                    }

                    // daterule only restores the dropdown selection and does not change the SQL
                    // condition.
                    string daterule = context.GetStringFromQueryString("daterule");
                    if (!String.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            // FindByValue returns null for an unknown value, so this assignment
                            // throws and the empty catch leaves nothing selected after
                            // ClearSelection.
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                }

                #region 订单总金额统计按日统计

                DataTable tbl = statObj.Get_OrderCharges_ByDay_DataList(SqlCondition);
                // Clone copies the columns only; rows are added per day below.
                dtbData = tbl.Clone();

                bool existFlag;
                // A blank or unparseable begin box falls back to six days before today, which
                // matches the default range.
                if (!DateTime.TryParse(txtBeginDate.Text.Trim(), out beginDate))
                {
                    beginDate = DateTime.Today.AddDays(-6);
                }
                // This value is overwritten below in either branch.
                endDate = beginDate;
                try
                {
                    endDate = DateTime.Parse(txtEndDate.Text.Trim());
                }
                catch
                {
                    // An unparseable end date falls back to today.
                    endDate = DateTime.Today;
                }

                // Writes one row per day in the range, with 0.00 where there were no orders.
                for (DateTime tempDate = beginDate; tempDate <= endDate; tempDate = tempDate.AddDays(1))
                {
                    // Must match the "MM.dd" Create_Date text returned by the query.
                    string tempDateStr = tempDate.ToString("MM.dd", CultureInfo.InvariantCulture);
                    // Each day gets a new row, which one of the two branches adds, so dtbData has
                    // exactly one row per day. An end date before the begin date gives no rows.
                    DataRow dtw = dtbData.NewRow();
                    existFlag = false;
                    // Every result row is scanned for each day, so the work grows with the number
                    // of days times the number of rows.
                    foreach (DataRow dr in tbl.Rows)
                    {
                        string Create_Date = dr["Create_Date"].ToString();
                        
                        // Formatted to two decimals for display; DBNull here would make
                        // Convert.ToDecimal throw.
                        string TotalCharges = Convert.ToDecimal(dr["TotalCharges"]).ToString("F2");

                        // A plain text comparison, so a day matches the first result row carrying
                        // the same "MM.dd" key.
                        if (tempDateStr == Create_Date)
                        {
                            existFlag = true;
                            dtw["Create_Date"] = tempDateStr;
                            dtw["TotalCharges"] = TotalCharges;
                            dtbData.Rows.Add(dtw);
                            break;
                        }
                    }

                    // No result row matched, so the day is written with a zero total.
                    if (existFlag == false)
                    {
                        dtw["Create_Date"] = tempDateStr;
                        // Uses the same two-decimal text as the filled days.
                        dtw["TotalCharges"] = "0.00";
                        dtbData.Rows.Add(dtw);
                    }
                }

                // Rows come out in calendar order, because the loop walks forward one day at a
                // time.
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
            string dateruleID = ddlDateRule.SelectedValue;
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();

            // The values go into the URL unencoded. Page_Load reads them back on the following
            // GET, so a refresh or a bookmark repeats the search.
            string parms = "begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + dateruleID + "&issearch=1";
            // Passing true ends the current response, so nothing after the redirect runs.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + parms, true);
        }
        #endregion
    }
}
