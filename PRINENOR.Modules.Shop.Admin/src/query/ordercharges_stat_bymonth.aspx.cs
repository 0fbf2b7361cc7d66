/*
 * Produces a month-by-month order charges table for a date range. On the first request, Page_Load
 * builds a SQL condition from the year-to-date default or the begindate/enddate query values, and
 * gets per-month totals from Stat. It then walks each calendar month between the begin and end
 * dates, copying a matching total or inserting 0.00. The result goes into dtbData, which is bound
 * to the repeater. The search button only redirects with the form values, so every search
 * re-enters Page_Load.
 */
using System;
using System.Data;

using PRINENOR.FX.Core;

using PRINENOR.Modules.Shop.Core.Business.Query;

namespace PRINENOR.Modules.Shop.Admin.query
{
    public partial class ordercharges_stat_bymonth : PRINENOR.Modules.Shop.WebBase.BasePage_Edit
    {
        /// <summary>
        /// Data access object used for the monthly totals query.
        /// </summary>
        Stat statObj = new Stat();
        /// <summary>
        /// Gap-filled monthly rows bound to rpMain; it is filled only on a non-postback request.
        /// </summary>
        public DataTable dtbData;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // A local condition string starting with an always-true term, so each clause can
                // be appended with " AND ".
                string sqlCondition = "1>0";
                if (Request.QueryString["issearch"] == null)
                {
                    DateTime now = DateTime.Today;
                    // With no issearch key the range defaults to January 1 of this year through
                    // today.
                    DateTime begindate = new DateTime(now.Year, 1, 1);
                    DateTime enddate = DateTime.Today;
                    txtBeginDate.Text = begindate.ToString("yyyy-MM-dd");
                    txtEndDate.Text = enddate.ToString("yyyy-MM-dd");

                    string begindate_str = begindate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // One day past the end date, used with a strict less-than, so the end day is
                    // fully included.
                    string enddate_str = enddate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    sqlCondition += " AND Create_Date>='" + begindate_str + "' AND Create_Date<'" + enddate_str + "'";
                }
                else
                {
                    // Each bound is applied only when it is present and parseable; otherwise that
                    // side of the query stays open.
                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate))
                        if (PRINENOR.Utils.DataValidator.IsDateTime(begindate))
                        {
                            // Invariant yyyy-MM-dd for the SQL literal; the text box keeps the
                            // user's text.
                            string begindate_str = DateTime.Parse(begindate).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                            sqlCondition += " AND Create_Date>='" + begindate_str + "'";
                            txtBeginDate.Text = begindate;
                        }
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate))
                        if (PRINENOR.Utils.DataValidator.IsDateTime(enddate))
                        {
                            DateTime enddate_time = DateTime.Parse(enddate);
                            // Same one-day shift, keeping the end day inclusive.
                            string enddate_str = enddate_time.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                            sqlCondition += " AND Create_Date<'" + enddate_str + "'";
                            txtEndDate.Text = enddate;
                        }
                    // daterule only reselects the dropdown item; an unknown value leaves nothing
                    // selected because the exception is swallowed.
                    string daterule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch
                        { }
                    }
                }
                DataTable dtb = statObj.Get_OrderCharges_ByMonth_DataList(sqlCondition);
                // Clone copies the schema only, so dtbData has the query's columns and starts
                // empty.
                dtbData = dtb.Clone();


                // If the begin box was never filled, the begin falls back to January 1 of this year.
                DateTime datetime_begin;
                if (!DateTime.TryParse(txtBeginDate.Text.Trim(), out datetime_begin))
                {
                    datetime_begin = new DateTime(DateTime.Today.Year, 1, 1);
                }
                DateTime datetime_end = datetime_begin;
                try
                {
                    // An unparseable end date falls back to today.
                    datetime_end = DateTime.Parse(txtEndDate.Text.Trim());
                }
                catch
                {
                    datetime_end = DateTime.Today;
                }
                // One row is emitted per month from begin to end, so months with no orders still
                // show as zero. The step starts on the first of the begin month, so the end month
                // is always included.
                for (DateTime cur_datetime = new DateTime(datetime_begin.Year, datetime_begin.Month, 1); cur_datetime <= datetime_end; cur_datetime = cur_datetime.AddMonths(1))
                {
                    // Matching key: each stat row's Create_Date must stringify exactly as yyyy.MM
                    // for its total to be picked up.
                    string cur_datetime_str = cur_datetime.ToString("yyyy.MM", System.Globalization.CultureInfo.InvariantCulture);
                    // Only the two-digit month is displayed, so a range spanning years repeats
                    // month numbers with no year.
                    string cur_datetime_str_month = cur_datetime.ToString("MM", System.Globalization.CultureInfo.InvariantCulture);

                    DataRow dr = dtbData.NewRow();
                    bool monthFound = false;

                    foreach (DataRow statRow in dtb.Rows)
                    {
                        string between_month_str = statRow["Create_Date"].ToString();
                        // Totals are formatted with two decimals, so 1234.5 is displayed as
                        // 1234.50.
                        string between_total_str = Convert.ToDecimal(statRow["TotalCharges"]).ToString("F2");
                        if (cur_datetime_str == between_month_str)
                        {
                            monthFound = true;

                            dr["Create_Date"] = cur_datetime_str_month;
                            dr["TotalCharges"] = between_total_str;
                            dtbData.Rows.Add(dr);

                            // Only the first stat row for a month is used.
                            break;
                        }
                    }
                    // A month with no matching row still gets a row with 0.00. For example, begin
                    // March 15 and end May 10 yield rows for months 03, 04 and 05.
                    if (!monthFound)
                    {
                        dr["Create_Date"] = cur_datetime_str_month;
                        dr["TotalCharges"] = "0.00";
                        dtbData.Rows.Add(dr);
                    }
                }
                rpMain.DataSource = dtbData;
                rpMain.DataBind();
            }
        }

        /// <summary>
        /// Puts the form values into the query string with issearch=1 and redirects to this page;
        /// true ends the current response.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string daterule = ddlDateRule.SelectedValue;
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();
            string param = "begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&issearch=1";
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + param, true);
        }
    }
}
