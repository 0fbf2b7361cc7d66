/*
 * Builds a month-by-month sales trend for the current shop over a date range, with 0.00 for months
 * that have no sales. Page_Load builds a SQL filter from a default range (January 1 of this year
 * through today) or from the query string. It loads the per-month totals through Stat, then walks
 * every calendar month of the range and copies each month's total into a schema-cloned table that
 * the repeater binds. btnSearch_Click puts the filter values into the URL and redirects, so every
 * search goes through the non-postback branch of Page_Load.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Controls;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business.Query;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.leaderquery
{
    /// <summary>
    /// sale_jingyingqushi_month 的摘要说明
    /// </summary>
    public partial class sale_jingyingqushi_month : BasePage_Edit
    {
        private PRINENOR.Modules.Membershop.Core.Business.Query.Stat statObj = new PRINENOR.Modules.Membershop.Core.Business.Query.Stat();

        public System.Data.DataTable dtbData;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Every condition starts with the shop code, so only the current shop's sales are
                // counted.
                string strCondition = "Shop_Code='" + ShopCode + "'";
                string beginDate;
                string endDate;
                if (Request.QueryString["issearch"] == null)
                {
                    //设置条件筛选区的时间范围
                    //本年1月1日至今
                    DateTime nowDate = DateTime.Today;
                    DateTime beginDateTime = new DateTime(nowDate.Year, 1, 1);
                    DateTime endDateTime = DateTime.Today;
                    this.txtBeginDate.Text = beginDateTime.ToString("yyyy-MM-dd");
                    this.txtEndDate.Text = endDateTime.ToString("yyyy-MM-dd");
                    beginDate = beginDateTime.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The upper bound is the day after today, used with an exclusive "<", so every
                    // sale made today still counts.
                    endDate = endDateTime.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                    strCondition += " AND Operate_Date>='" + beginDate + "' AND Operate_Date<'" + endDate + "'";
                }
                else
                {
                    //设置条件筛选区的搜索条件/显示
                    beginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        // The begin date is rewritten as yyyy-MM-dd, which drops any time of day
                        // the URL carried.
                        string begindateStr = DateTime.Parse(beginDate).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        strCondition += " AND Operate_Date>='" + begindateStr + "'";
                        this.txtBeginDate.Text = beginDate;
                    }
                    endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime endDay = DateTime.Parse(endDate);
                        string enddateStr = endDay.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        strCondition += " AND Operate_Date<'" + enddateStr + "'";
                        this.txtEndDate.Text = endDate;
                    }
                    // The date rule only restores the dropdown's selection and plays no part in
                    // the query. For an unknown value FindByValue returns null, and the empty
                    // catch then leaves nothing selected.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected=true;
                        }
                        catch { }
                    }
                }

                DataTable dtbSource = this.statObj.Get_Jingyingqushi_ByMonth_DataList(strCondition);

                // Clone copies the columns but no rows, giving an empty table with the same schema
                // for the month rows.
                this.dtbData = dtbSource.Clone();


                DateTime firstdate;  //首日
                // The month loop is driven by the text boxes, not by the SQL filter. An empty or
                // unparsable begin box falls back to January 1 of this year.
                if (!DateTime.TryParse(this.txtBeginDate.Text.Trim(), out firstdate))
                {
                    firstdate = new DateTime(DateTime.Today.Year, 1, 1);
                }
                DateTime lastdate = firstdate;
                // An unparsable end box falls back to today.
                try
                {
                    lastdate = DateTime.Parse(this.txtEndDate.Text.Trim());   //末日
                }
                catch
                {
                    lastdate = System.DateTime.Today;
                }
                //所有月份
                for (DateTime date = new DateTime(firstdate.Year, firstdate.Month, 1); date <= lastdate; date = date.AddMonths(1))
                {
                    // Months run from the first of the begin month and go on while that date is
                    // not past the end, so both partial end months count. A begin of November 15
                    // and an end of February 10 the next year gives four rows: 11, 12, 01 and 02.
                    // An end earlier in the same month than the begin still yields that one month.
                    string dtKey = date.ToString("yyyy.MM", System.Globalization.CultureInfo.InvariantCulture); //key词
                    // Matching uses the year-qualified yyyy.MM key, but the shown ChargeDate is
                    // only the month number. A range longer than a year therefore repeats labels,
                    // each with its own year's total.
                    string dt = date.ToString("MM", System.Globalization.CultureInfo.InvariantCulture);  //月份数字
                    DataRow drNew;
                    drNew = this.dtbData.NewRow();
                    bool flag_Exist = false;
                    foreach (DataRow drValue in dtbSource.Rows)
                    {
                        string drKey = drValue["ChargeDate"].ToString();
                        string drData = Convert.ToDecimal(drValue["TotalCharges"]).ToString("f2");
                        if (dtKey == drKey)
                        {
                            flag_Exist = true;
                            drNew["ChargeDate"] = dt;
                            drNew["TotalCharges"] = drData;
                            this.dtbData.Rows.Add(drNew);
                            // break keeps only the first source row that matches a month.
                            break;
                        }
                    }
                    // A month with no sales still gets a row, so the trend has no gaps.
                    if (!flag_Exist)
                    {
                        drNew["ChargeDate"] = dt;
                        drNew["TotalCharges"] = "0.00";
                        this.dtbData.Rows.Add(drNew);
                    }
                }
                rpMain.DataSource = this.dtbData;
                rpMain.DataBind();
            }
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();
            // issearch=1 sends the redirected request down the query-string branch of Page_Load.
            string urlSearchPara = "begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + urlSearchPara, true);
        }

    }
}
