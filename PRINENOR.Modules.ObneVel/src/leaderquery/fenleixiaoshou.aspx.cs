/*
 * Shows one shop's rows from statObj together with a grand total of their TotalCharges, for a
 * chosen date range. Page_Load runs the query only on a GET, not on a postback. Without an
 * issearch query value it uses a default range of seven days. With issearch it reads begindate,
 * enddate and daterule from the query string. btnSearch_Click does no query itself: it redirects
 * back to this page with the form values in the query string, so every search goes through the
 * same load path.
 */
namespace PRINENOR.Modules.ObneVel.leaderquery
{
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using	PRINENOR.Modules.ObneVel.WebBase;
using	System;
using	System.Data;
using	System.Web;
using	System.Web.UI;
using	System.Web.UI.HtmlControls;
using	System.Web.UI.WebControls;
using	PRINENOR.Modules.ObneVel.Core.Business;
using	PRINENOR.Modules.ObneVel.Core.Business.Query;
using PRINENOR.Utils;
    public class sale_analysis_fenleixiaoshou : BasePage_Edit
    {
        /// <summary>
        /// Held in ViewState so the total survives postbacks; if the entry is missing,
        /// Convert.ToDecimal(null) yields 0.
        /// </summary>
        public decimal TotalCharges
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalCharges"]);
            }
            set
            {
                ViewState["TotalCharges"] = value;
            }
        }

        public DataTable dtbData;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater myRepeater;
		protected System.Web.UI.WebControls.Label lblHidden;
		/// <summary>
		/// 统计数据类
		/// </summary>
		private	Stat	statObj	=	new Stat();

		protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                string condition = "Shop_Code='" + this.ShopCode + "'";

                if (Request.QueryString["issearch"] == null)	//	初次访问页面
                {
                    DateTime toDate		=	DateTime.Today;
                    // Going back six days from today gives seven days that include today; for
                    // example, if today is day 10 the range covers days 4 through 10.
                    DateTime	beginDate	=	toDate.AddDays(-6);
                    DateTime	endDate		=	DateTime.Today;
                    txtBeginDate.Text		=	beginDate.ToString("yyyy-MM-dd");
                    txtEndDate.Text		=	endDate.ToString("yyyy-MM-dd");
                    string	beginDateStr	=	beginDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The upper bound is the day after the end date and uses a strict less-than,
                    // so records at any time on the end date itself still match.
                    string	nextDateStr		=	endDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    condition				=	condition + " AND Operate_Date>'" + beginDateStr + "' AND Operate_Date<'" + nextDateStr + "'";
                }
                else
                {
                    string begindate = Request.QueryString["begindate"];
                    // Each bound is added only when it is present and passes IsDateTime, so a
                    // missing or invalid value leaves that side of the range open.
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        condition	=	condition + " AND Operate_Date>'" + begindate + "'";

                        txtBeginDate.Text = begindate;
                    }

                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        DateTime	date		=	DateTime.Parse(enddate);
                        string		nextDateStr	=	date.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        condition			=	condition + " AND Operate_Date<'" + nextDateStr + "'";

                        txtEndDate.Text = enddate;
                    }

					// FindByValue returns null for an unknown value, so the Selected assignment
					// throws and the empty catch swallows it, leaving no item selected after
					// ClearSelection.
					string	dateRuleVal	=	context.GetStringFromQueryString("daterule");
					if (!string.IsNullOrEmpty(dateRuleVal))
					{
						try
						{
							ddlDateRule.ClearSelection();
							ddlDateRule.Items.FindByValue(dateRuleVal).Selected	=	true;
						}
						catch{}
					}
                }

                // Reset before the rows are summed, so the total reflects only this query.
                this.TotalCharges = 0.0M;

                //分类及其销售额数据
                dtbData = statObj.Get_Fenleixiaoshou_DataList(condition);
				// Only the first row's TotalCharges is checked for DBNull; when there are no rows,
				// the repeater is not bound and the total stays 0.
				if (dtbData != null && dtbData.Rows.Count > 0 && dtbData.Rows[0]["TotalCharges"] != DBNull.Value)
				{
					foreach (DataRow row in dtbData.Rows)
					{
						decimal totalcharges = Convert.ToDecimal(row["TotalCharges"]);
						this.TotalCharges += totalcharges;
					}

					myRepeater.DataSource = dtbData;
					myRepeater.DataBind();
				}
            }
        }

        /// <summary>
        /// Redirects with issearch=1 so Page_Load takes its query-string branch; passing true ends
        /// the current response after the redirect.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string daterule = this.ddlDateRule.SelectedValue;
            string begindate = this.txtBeginDate.Text.Trim();
            string enddate = this.txtEndDate.Text.Trim();

            string qstr = "begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&issearch=1";

            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qstr, true);
        }
    }
}
