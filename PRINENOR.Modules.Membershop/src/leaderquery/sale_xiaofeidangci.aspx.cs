/*
 * Shows a statistics list for the current shop over a date range, loaded through
 * Stat.Get_Xiaofeidangci_DataList, and sums its TotalCount column into a page-level total.
 * Page_Load builds the SQL filter from a default last-seven-days range or from the query string.
 * It then resets the total, loads the rows, and binds the repeater only when data came back.
 * btnSearch_Click puts the filter values into the URL and redirects, so each search goes through
 * the non-postback branch of Page_Load.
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
    /// sale_xiaofeidangci 的摘要说明
    /// </summary>
    public partial class sale_xiaofeidangci : BasePage_Edit
    {
        private PRINENOR.Modules.Membershop.Core.Business.Query.Stat statObj = new PRINENOR.Modules.Membershop.Core.Business.Query.Stat();

        public System.Data.DataTable dtbData;

        public int TotalCount
        {
            // The total is kept in ViewState so the page can still read it after a postback.
            // Convert.ToInt32 turns a missing entry into 0.
            get { return Convert.ToInt32(ViewState["TotalCount"]); }
            set { ViewState["TotalCount"] = value; }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Every condition starts with the shop code, so only the current shop's data is
                // counted.
                string strCondition = "Shop_Code='" + ShopCode + "'";
                string beginDate;
                string endDate;
                if (Request.QueryString["issearch"] == null)
                {
                    //设置条件筛选区的时间范围
                    //近一星期数据
                    DateTime nowDate = DateTime.Today;
                    // The default range is the last seven days including today: six days back
                    // through today.
                    DateTime beginDateTime = nowDate.AddDays(-6);
                    DateTime endDateTime = DateTime.Today;
                    this.txtBeginDate.Text = beginDateTime.ToString("yyyy-MM-dd");
                    this.txtEndDate.Text = endDateTime.ToString("yyyy-MM-dd");
                    beginDate = beginDateTime.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The upper bound is the day after the end date, used with an exclusive "<",
                    // so the whole end day is included.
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
                    // The date rule only restores the dropdown's selection. An unknown value is
                    // swallowed by the empty catch.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                }
                // The total is reset before summing, because ViewState may still hold a value from
                // an earlier request.
                this.TotalCount = 0;
                dtbData = this.statObj.Get_Xiaofeidangci_DataList(strCondition);
                // Only the first row's TotalCount is checked for DBNull. When it is null, or no
                // rows came back, the repeater is not bound and the total stays 0.
                if (dtbData != null && dtbData.Rows.Count > 0 && dtbData.Rows[0]["TotalCount"] != DBNull.Value)
                {
                    foreach (DataRow drValue in dtbData.Rows)
                    {
                        // The total adds up the counts of every row. For example, rows with counts
                        // 3, 5 and 2 leave TotalCount at 10.
                        int nIntData = Convert.ToInt32(drValue["TotalCount"]);
                        this.TotalCount += nIntData;
                    }
                    this.rpMain.DataSource = dtbData;
                    this.rpMain.DataBind();
                }
            }
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();
            // Searching redirects with the filters in the URL, and issearch=1 makes Page_Load
            // rebuild the query from them.
            string urlSearchPara = "begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + urlSearchPara, true);
        }

    }
}
