/*
 * Totals charges per consumer group for the current shop over a date range, computed once on the
 * first GET. Page_Load builds an Operate_Date filter, defaulting to the last seven days or reading
 * begin and end dates from the query string, then loads rows through Stat, sums TotalCharges and
 * binds the repeater. The search button only redirects back with new query values, so each search
 * runs as a fresh first request.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Query;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace PRINENOR.Modules.Membershop.leaderquery
{
    public partial class sale_analysis_xiaofeiqunti : BasePage_Edit
    {
        /// <summary>
        /// Rows bound to the repeater; filled only when the page is not posting back, so it is null
        /// on postbacks.
        /// </summary>
        public DataTable dtbData;

        private Stat statObj = new Stat();

        /// <summary>
        /// Sum of the TotalCharges column, kept in ViewState; Convert.ToDecimal turns a missing
        /// entry into 0.
        /// </summary>
        public decimal TotalCharges
        {
            get { return Convert.ToDecimal(ViewState["TotalCharges"]); }
            set { ViewState["TotalCharges"] = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                //店铺编号
                string condition = "Shop_Code='" + ShopCode + "'";
                if (Request.QueryString["issearch"] == null)
                {
                    // Today and the six days before make seven days: on the 10th the range is the
                    // 4th up to, but not including, the 11th.
                    DateTime beginDt = DateTime.Today.AddDays(-6);
                    DateTime endDt = DateTime.Today;
                    txtBeginDate.Text = beginDt.ToString("yyyy-MM-dd");
                    txtEndDate.Text = endDt.ToString("yyyy-MM-dd");

                    //默认最近7天
                    string rangeBeginDt = beginDt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    string rangeEndDt = endDt.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    condition = condition + " AND Operate_Date>='" + rangeBeginDt + "' AND Operate_Date<'" + rangeEndDt + "'";

                }
                else
                {
                    //交易起始时间
                    string beginDt = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginDt) && DataValidator.IsDateTime(beginDt))
                    {
                        DateTime beginTime = System.DateTime.Parse(beginDt);
                        // Keeping hours, minutes and seconds preserves any time given in
                        // begindate, while the end bound below drops its time part.
                        string rangeBeginDt = beginTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                        condition = condition + " AND Operate_Date>='" + rangeBeginDt + "'";
                        this.txtBeginDate.Text = beginDt;
                    }
                    //交易结束时间
                    string endDt = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDt) && DataValidator.IsDateTime(endDt))
                    {
                        DateTime endDay = System.DateTime.Parse(endDt);
                        // The next day with a strict less-than covers the whole end day.
                        string rangeEndDt = endDay.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        condition = condition + " AND Operate_Date<'" + rangeEndDt + "'";
                        this.txtEndDate.Text = endDt;
                    }
                    //日期规则
                    string dateRule = this.context.GetStringFromQueryString(("daterule"));
                    // daterule only reselects the dropdown and does not affect the filter; an
                    // unknown value throws inside the try and leaves the dropdown cleared.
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

                // Reset first so the total covers only this query's rows.
                TotalCharges = 0.0M;
                dtbData = statObj.Get_Xiaofeiqunti_DataList(condition);
                // Only the first row's TotalCharges is checked for DBNull; when it is null or the
                // table is empty, nothing is bound and the total stays 0.
                if (dtbData != null && dtbData.Rows.Count > 0 && dtbData.Rows[0]["TotalCharges"] != DBNull.Value)
                {
                    foreach (DataRow dr in dtbData.Rows)
                    {
                        decimal Charges = Convert.ToDecimal(dr["TotalCharges"]);
                        TotalCharges = TotalCharges + Charges;
                    }
                    rpMain.DataSource = dtbData;
                    rpMain.DataBind();
                }
            }
        }

        #region 查询搜索事件
        /// <summary>
        /// Redirects to this page with the form values and issearch=1, ending this request;
        /// Page_Load then rebuilds the filter and reloads the data.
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
