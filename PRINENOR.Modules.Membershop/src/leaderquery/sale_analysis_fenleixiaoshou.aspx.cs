/*
 * Shows the rows from Get_Fenleixiaoshou_DataList for the current shop over a date range, with the
 * sum of their TotalCharges. Everything happens on the first GET: Page_Load builds a filter string
 * from the shop code and Operate_Date bounds, fetches the table, adds up the totals into ViewState
 * and binds the repeater. Searching redirects back here with the criteria in the query string, so
 * each search is a new first load. The default range is the last seven days, including today.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Utils;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Business.Query;

namespace PRINENOR.Modules.Membershop.leaderquery
{
    public class sale_analysis_fenleixiaoshou : PRINENOR.Modules.Membershop.WebBase.BasePage_Edit
    {
        public DataTable dtbData;
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater rpMain;
        protected Label lblHidden;
        Stat statObj = new Stat();

        public decimal TotalCharges
        {
            // Convert.ToDecimal(null) gives 0, so this reads as zero until Page_Load assigns it.
            get { return Convert.ToDecimal(ViewState["TotalCharges"]); }
            set { ViewState["TotalCharges"] = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)//如果是第一次加载该页
            {
                // The filter text starts with the shop, and date conditions are appended with AND
                // as they apply.
                string strFilter = "Shop_Code='" + ShopCode + "'";

                #region 如果没有出现“issearch”参数，则进行默认值赋值
                if (Request.QueryString["issearch"] == null)
                {
                    // Today minus 6 days through today is seven calendar days including today.
                    DateTime newBeginDateDefault = DateTime.Today.AddDays(-6);
                    DateTime newEndDateDefault = DateTime.Today;

                    // These boxes use the server culture's format, while the filter below uses
                    // invariant culture.
                    txtBeginDate.Text = newBeginDateDefault.ToString("yyyy-MM-dd");
                    txtEndDate.Text = newEndDateDefault.ToString("yyyy-MM-dd");

                    string beginDate = newBeginDateDefault.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The day after the end date is used with '<', so every time on the end day is
                    // included; an end of the 15th gives Operate_Date less than the 16th.
                    string endDate = newEndDateDefault.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    strFilter += " AND Operate_Date>='" + beginDate + "' AND Operate_Date<'" + endDate + "'";
                }
                else
                {
                    #region 如果指定了“开始日期”
                    string beginDate = Request.QueryString["begindate"];
                    if (!String.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        // The begin bound keeps the time of day given in the parameter, which is
                        // midnight for a plain date. If begindate is missing or invalid, no lower
                        // bound is added.
                        strFilter += " AND Operate_Date>='" + DateTime.Parse(beginDate).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "'";

                        this.txtBeginDate.Text = beginDate;//将时间参数赋值到前段控件
                    }
                    #endregion
                    #region 如果指定了“结束日期”
                    string endDate = Request.QueryString["enddate"];
                    if (!String.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime newEndDate = DateTime.Parse(endDate);
                        string strEndDate = newEndDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        // The same next-day '<' rule as the default branch applies. A missing or
                        // invalid enddate adds no upper bound.
                        strFilter += " AND Operate_Date<'" + strEndDate + "'";

                        this.txtEndDate.Text = endDate;//将时间参数赋值到前段控件
                    }
                    #endregion

                    #region 快捷日期范围
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!String.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            // An unknown value makes FindByValue return null, and the exception is
                            // swallowed, leaving no item selected.
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                    #endregion

                }
                #endregion

                // Resetting here matters because the += below reads the current ViewState value.
                TotalCharges = 0.0M;

                dtbData = statObj.Get_Fenleixiaoshou_DataList(strFilter);

                // Totals are summed only when rows exist and the first row's TotalCharges is not
                // DBNull.
                if (dtbData != null && dtbData.Rows.Count > 0 && dtbData.Rows[0]["TotalCharges"] != DBNull.Value)
                {
                    foreach (DataRow dr in dtbData.Rows )
                    {
                        decimal charges = Convert.ToDecimal (dr["TotalCharges"]);
                        // Each += goes through the ViewState getter and setter; for example, rows
                        // of 10.50 and 4.50 give 15.00.
                        TotalCharges += charges;
                    }
                    
                }

                // The repeater is bound even when dtbData is empty or null.
                rpMain.DataSource = dtbData;
                rpMain.DataBind();
            }
        }

        #region btnSearch_Click 搜索查询
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string dateRule = ddlDateRule.SelectedValue;
            string strBeginDate = this.txtBeginDate.Text.Trim();
            string strEndDate = this.txtEndDate.Text.Trim();

            string querystring = "begindate=" + strBeginDate + "&enddate=" + strEndDate + "&daterule=" + dateRule + "&issearch=1";
            Page.Response.Redirect(Request.CurrentExecutionFilePath + "?" + querystring, true);
        }

        #endregion
    }
}
