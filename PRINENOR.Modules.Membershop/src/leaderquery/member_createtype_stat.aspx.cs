/*
 * Shows member counts grouped by creation type over a date range, with a grand total, all computed
 * once on the first GET. Page_Load builds a filter on Create_Date, defaulting to the last seven
 * days or taking begin and end dates from the query string, then loads rows through Stat, sums
 * MemberCount and binds the repeater. The search button only redirects back with new query values,
 * so each search is a fresh first request.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data.SqlClient;
using System.Globalization;

using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Query;
using System.Data;

namespace PRINENOR.Modules.Membershop.leaderquery
{ 
	public partial class member_createtype_stat : BasePage_Edit
	{

		/// <summary>
		/// Holds the rows bound to the repeater; it stays null on postbacks because it is filled
		/// only when the page is not posting back.
		/// </summary>
		public DataTable dtbData;

        private Stat statObj = new Stat();

        /// <summary>
        /// Sum of MemberCount across all rows, kept in ViewState; a missing entry converts to 0.
        /// </summary>
        public int TotalCount
        {
            get { return Convert.ToInt32(ViewState["TotalCount"]); }
            set { ViewState["TotalCount"] = value; }
        }

	    protected void Page_Load(object sender, EventArgs e)
		{
            if (!Page.IsPostBack)
            {
                // "1>0" is always true, so each date clause can start with AND whether or not the
                // other one was added; with no valid dates the query is unfiltered. No shop clause
                // is added here.
                string condition = "1>0";
                if (Request.QueryString["issearch"] == null)
                {
                    // AddDays(-6) plus today gives seven days: on the 10th the range is the 4th up
                    // to, but not including, the 11th.
                    DateTime beginDt = DateTime.Today.AddDays(-6);
                    DateTime endDt = DateTime.Today;
                    txtBeginDate.Text = beginDt.ToString("yyyy-MM-dd");
                    txtEndDate.Text = endDt.ToString("yyyy-MM-dd");

                    //默认最近7天
                    string rangeBeginDt = beginDt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    string rangeEndDt = endDt.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    condition = condition + " AND Create_Date>='" + rangeBeginDt + "' AND Create_Date<'" + rangeEndDt + "'";

                }
                else
                {
                    //交易起始时间
                    string beginDt = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginDt) && DataValidator.IsDateTime(beginDt))
                    {
                        DateTime beginTime = System.DateTime.Parse(beginDt);
                        string rangeBeginDt = beginTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                        condition = condition + " AND Create_Date>='" + rangeBeginDt + "'";
                        this.txtBeginDate.Text = beginDt;
                    }
                    //交易结束时间
                    string endDt = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDt) && DataValidator.IsDateTime(endDt))
                    {
                        DateTime endDay = System.DateTime.Parse(endDt);
                        // The exclusive next-day bound includes every record created on the end
                        // day itself.
                        string rangeEndDt = endDay.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        condition = condition + " AND Create_Date<'" + rangeEndDt + "'";
                        this.txtEndDate.Text = endDt;
                    }
                    //日期规则
                    string dateRule = this.context.GetStringFromQueryString(("daterule"));
                    // daterule only reselects the dropdown; an unknown value throws inside the try
                    // and leaves it cleared.
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                }

                // Reset before summing so the total reflects only this query.
                TotalCount = 0;
				dtbData = statObj.GetMemberCreateTypeDataList(condition);
                // Only the first row is checked for DBNull; when it is null or no rows come back,
                // the repeater is not bound and TotalCount stays 0.
                if (dtbData != null && dtbData.Rows.Count > 0 && dtbData.Rows[0]["MemberCount"] != DBNull.Value)
                {
                    foreach (DataRow dr in dtbData.Rows)
                    {
                        int memberCount = Convert.ToInt32(dr["MemberCount"]);
                        TotalCount += memberCount;
                    }
                    rpMain.DataSource = dtbData;
                    rpMain.DataBind();
                }

			}
		}

        #region 查询搜索事件
        /// <summary>
        /// Redirects to this page with the inputs as query values and issearch=1, ending this
        /// request; Page_Load then rebuilds the filter and the data.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            //日期规则
            string dateRule = this.ddlDateRule.SelectedValue;
            //交易起始时间
            string dtBegin = this.txtBeginDate.Text.Trim();
            //交易结束时间
            string dtEnd = this.txtEndDate.Text.Trim();

            string args = "begindate=" + dtBegin + "&enddate=" + dtEnd + "&daterule=" + dateRule + "&issearch=1";

            //重定向链接
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + args, true);
        }
        #endregion
		
	}
}
