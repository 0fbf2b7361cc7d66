/*
 * Shows point-card charge rows returned by Stat for the current shop over a date range, with a
 * grand total of TotalCharges. All the work happens in Page_Load on the first request. It builds a
 * where clause from the shop code and either a default seven-day range or the query-string dates,
 * fetches the rows, sums TotalCharges and binds the repeater. btnSearch_Click reloads the page
 * with the chosen dates and issearch=1.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.Modules.ObneVel.WebBase;
using System.Globalization;
using PRINENOR.Modules.ObneVel.Core.Business.Query;

namespace PRINENOR.Modules.ObneVel.leaderquery
{
    public class pointcard_analysis_fukuanfangshi : BasePage_Edit
    {
        Stat statObj = new Stat();

        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater myRepeater;
        protected Label lblHidden;

        /// <summary>
        /// Sum of TotalCharges over the bound rows, reset to 0 on each first load.
        /// </summary>
        public decimal TotalCharges
        {
            get { return Convert.ToDecimal(this.ViewState["TotalCharges"]); }
            set { this.ViewState["TotalCharges"] = value; }
        }

        /// <summary>
        /// Rows from the last query. The field is filled only in the first-load branch of
        /// Page_Load, so it is null on postbacks.
        /// </summary>
        public DataTable dtbData;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                string whereSQL = "Shop_Code='" + base.ShopCode + "'";
                if (Request.QueryString["issearch"] == null)
                {
                    // The default range covers today and the six days before it, seven days in
                    // all. The upper bound is the day after today, so today's charges are
                    // included.
                    DateTime beginDay = DateTime.Today.AddDays(-6);
                    DateTime endDay = DateTime.Today;
                    this.txtBeginDate.Text = beginDay.ToString("yyyy-MM-dd");
                    this.txtEndDate.Text = endDay.ToString("yyyy-MM-dd");

                    string beginDateText = beginDay.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    string dayAfterEndText = endDay.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // Charge_Date must be strictly after the begin date text and strictly before
                    // the day after the end date.
                    whereSQL += " AND Charge_Date>'" + beginDateText + "'" + " AND Charge_Date<'" + dayAfterEndText + "'";
                }
                else
                {
                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        // Each date is added only when present and valid, so a missing date leaves
                        // that side of the range open.
                        whereSQL += " AND Charge_Date>'" + begindate + "'";
                        this.txtBeginDate.Text = begindate;
                    }
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        // The end date is moved to the next day so that the whole end day stays
                        // inside the strict < bound.
                        string dayAfterEndText = DateTime.Parse(enddate).AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        whereSQL += " AND Charge_Date<'" + dayAfterEndText + "'";
                        this.txtEndDate.Text = enddate;
                    }

                    string daterule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                }

                TotalCharges = 0.0m;
                this.dtbData = statObj.Get_PointCardCharge_Fukuanfangshi_DataList(whereSQL);
                // Rows are summed and bound only when the first row has a TotalCharges value.
                // Otherwise the repeater stays unbound and the total stays 0.
                if (this.dtbData != null && this.dtbData.Rows.Count > 0 && this.dtbData.Rows[0]["TotalCharges"] != DBNull.Value)
                {
                    foreach (DataRow r in this.dtbData.Rows)
                    {
                        decimal rowCharges = Convert.ToDecimal(r["TotalCharges"]);
                        TotalCharges += rowCharges;
                    }
                    this.myRepeater.DataSource = this.dtbData;
                    this.myRepeater.DataBind();
                }
            }
        }
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string daterule = this.ddlDateRule.SelectedValue;
            string begindate = this.txtBeginDate.Text.Trim();
            string enddate = this.txtEndDate.Text.Trim();

            // issearch=1 makes the next first load read these dates instead of the default range.
            // The true argument to Redirect ends this response.
            string param = "begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&issearch=1";

            Response.Redirect(Request.CurrentExecutionFilePath + "?" + param, true);
        }
    }
}
