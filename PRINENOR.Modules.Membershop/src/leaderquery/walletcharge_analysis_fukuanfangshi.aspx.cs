/*
 * Shows wallet-charge statistics over a charge-date range, with no shop restriction added by the
 * page, and totals the TotalCharges column. Page_Load does all the work on a non-postback request.
 * It chooses between a default seven-day window and the begindate/enddate/daterule query values,
 * then calls Stat.Get_WalletCharge_Fukuanfangshi_DataList. It sums the returned rows into a
 * ViewState total and binds them to the repeater. The search button only redirects back to this
 * page with those values and issearch=1.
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
    public class walletcharge_analysis_fukuanfangshi : BasePage_Edit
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
        /// Backed by ViewState so it persists across postbacks. An unset entry converts to 0.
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
                // "1>0" is always true. It only gives the later clauses something to follow with
                // AND, and unlike a shop filter it restricts nothing.
                string sqlCondition = "1>0";

                if (Request.QueryString["issearch"] == null)
                {
                    // The default range covers today and the six days before it, for seven days in
                    // all.
                    DateTime beginDate = DateTime.Today.AddDays(-6);
                    DateTime endDate = DateTime.Today;

                    txtBeginDate.Text = beginDate.ToString("yyyy-MM-dd");
                    txtEndDate.Text = endDate.ToString("yyyy-MM-dd");

                    string begindate = beginDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The end bound is today plus one day with a strict less-than, so all of
                    // today's charges fall inside the range.
                    string enddate = endDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    sqlCondition += " AND Charge_Date>='" + begindate + "' AND Charge_Date<'" + enddate + "'";
                }
                else
                {
                    // Each date bound is optional: it is added only if non-empty and accepted by
                    // DataValidator.IsDateTime, and is otherwise left open.
                    string beginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        sqlCondition += " AND Charge_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end date is shifted to the following day so the whole end day is
                        // included. For example, an end of the 10th is stored as < the 11th.
                        DateTime edate = DateTime.Parse(endDate);
                        string EndDate = edate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        sqlCondition += " AND Charge_Date<'" + EndDate + "'";
                        txtEndDate.Text = endDate;
                    }

                    string daterule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        // An unknown daterule makes FindByValue return null. The empty catch
                        // absorbs that exception, leaving the drop-down with no explicit
                        // selection.
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                }

                // Zeroed before accumulation so that a reload does not add onto an earlier sum.
                TotalCharges = 0.0M;
                dtbData = statObj.Get_WalletCharge_Fukuanfangshi_DataList(sqlCondition);
                // Only the first row's TotalCharges is checked for null before binding. If there
                // are no rows, or that value is null, nothing is bound and the total stays 0.
                if (dtbData != null && dtbData.Rows.Count > 0 && dtbData.Rows[0]["TotalCharges"] != DBNull.Value)
                {
                    foreach (DataRow row in dtbData.Rows)
                    {
                        // Sums row by row. For example, rows of 300 and 150 leave TotalCharges at
                        // 450.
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
            // Reads the drop-down and the trimmed date texts. The dates are placed in the URL as
            // typed and are checked again by Page_Load after the redirect.
            string daterule = ddlDateRule.SelectedValue;
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();

            string urlParams = "begindate=" + begindate +
                                            "&enddate=" + enddate +
                                            "&daterule=" + daterule +
                                            "&issearch=1";

            // The redirect with endResponse true stops this request. The new GET request then runs
            // the issearch branch of Page_Load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + urlParams, true);
        }
        #endregion
    }
}
