/*
 * Shows point-card charge statistics for the current shop over a charge-date range, and totals the
 * TotalCharges column for the page. All filtering happens in Page_Load on a non-postback request.
 * The filter is built either from a default seven-day window or from query-string values.
 * btnSearch_Click does not query anything itself: it redirects back to the same page with the
 * chosen range and issearch=1, so every search arrives as a fresh first load. The rows from
 * Stat.Get_PointCardCharge_Fukuanfangshi_DataList feed both the running total and the repeater.
 */
using System;
using System.Data;

using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.DataInterface;

namespace PRINENOR.Modules.Membershop.leaderquery
{
    public class pointcard_analysis_fukuanfangshi : BasePage_Edit
    {
        #region 显式定义页面控件

        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected global::PRINENOR.Controls.TextBox txtBeginDate;
        protected global::PRINENOR.Controls.TextBox txtEndDate;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
        protected global::System.Web.UI.WebControls.Label lblHidden;

        #endregion

        /// <summary>
        /// Kept in ViewState so the sum survives postbacks. Convert.ToDecimal of a missing (null)
        /// entry yields 0, so reading before any assignment returns 0.
        /// </summary>
        public decimal TotalCharges
        {
            get { return Convert.ToDecimal(ViewState["TotalCharges"]); }
            set { ViewState["TotalCharges"] = value; }
        }

        /// <summary>
        /// 状态统计
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.Query.Stat statObj = new PRINENOR.Modules.Membershop.Core.Business.Query.Stat();

        /// <summary>
        /// 虚拟数据表
        /// </summary>
        public DataTable dtbData;

        #region 页面初始值
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // The shop restriction is always present, and every later clause is appended with
                // a leading AND.
                string sqlCondition = "Shop_Code='" + ShopCode + "'";

                if (Request.QueryString["issearch"] == null)
                {
                    // The default window is seven calendar days ending today. For example, if
                    // today is the 10th, the range is the 4th through the 10th.
                    DateTime beginDate = DateTime.Today.AddDays(-6);
                    DateTime endDate = DateTime.Today;

                    txtBeginDate.Text = beginDate.ToString("yyyy-MM-dd");
                    txtEndDate.Text = endDate.ToString("yyyy-MM-dd");

                    string begindate = beginDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The upper bound is the day after the end date, used with a strict less-than.
                    // Any time on the end day itself is therefore included, e.g. an end of the
                    // 10th becomes Charge_Date < the 11th.
                    string enddate = endDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    sqlCondition += " AND Charge_Date>='" + begindate + "' AND Charge_Date<'" + enddate + "'";
                }
                else
                {
                    // Each bound is applied only when present and accepted by
                    // DataValidator.IsDateTime. A missing or invalid bound leaves that side of the
                    // range open and its text box unchanged.
                    string beginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        sqlCondition += " AND Charge_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The same exclusive next-day bound as the default path is used here.
                        DateTime edate = DateTime.Parse(endDate);
                        string EndDate = edate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        sqlCondition += " AND Charge_Date<'" + EndDate + "'";
                        txtEndDate.Text = endDate;
                    }

                    string daterule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        // FindByValue returns null when no item has that value, and the empty
                        // catch absorbs the resulting exception, so an unknown daterule just
                        // leaves the list cleared.
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch { }
                    }
                }

                // Reset before summing so the total reflects only this query.
                TotalCharges = 0.0M;
                dtbData = statObj.Get_PointCardCharge_Fukuanfangshi_DataList(sqlCondition);
                // Binding happens only when the first row carries a non-null TotalCharges. With an
                // empty or null result the repeater stays unbound and the total stays 0.
                if (dtbData != null && dtbData.Rows.Count > 0 && dtbData.Rows[0]["TotalCharges"] != DBNull.Value)
                {
                    foreach (DataRow row in dtbData.Rows)
                    {
                        // Each row adds into the ViewState-backed total. For example, rows of
                        // 120.50 and 79.50 give 200.00.
                        decimal totalcharges = Convert.ToDecimal(row["TotalCharges"]);
                        TotalCharges = TotalCharges + totalcharges;
                    }

                    rpMain.DataSource = dtbData;
                    rpMain.DataBind();
                }
            }
        }
        #endregion

        #region 重新查询
        /// <summary>
        /// 重新查询
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // The current control values are carried to the redirect target, where Page_Load
            // validates the dates again before using them.
            string daterule = ddlDateRule.SelectedValue;
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();

            string urlParams = "begindate=" + begindate +
                                            "&enddate=" + enddate +
                                            "&daterule=" + daterule +
                                            "&issearch=1";

            // Passing true ends the current response, so nothing after the redirect runs for this
            // request.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + urlParams, true);
        }
        #endregion
    }
}
