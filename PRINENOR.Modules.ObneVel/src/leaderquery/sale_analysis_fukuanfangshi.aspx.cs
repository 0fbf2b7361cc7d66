/*
 * Shows a per-shop table read from Stat.Get_Fukuanfangshi_DataList for a date range, together with
 * the grand total of its TotalCharges column. On the first GET, Page_Load builds a filter string
 * from ShopCode and one of two date sources: a default seven-day range, or the begindate, enddate
 * and daterule query values. It then queries once, sums the rows into the ViewState-backed
 * TotalCharges and binds the repeater. btnSearch_Click does no querying itself; it redirects back
 * to this page with the form values and issearch=1, so each search is served by the search branch
 * of Page_Load on a fresh GET.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Globalization;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.leaderquery
{
    public class sale_analysis_fukuanfangshi : BasePage_Edit
    {
        #region 页面控件
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater myRepeater;
        protected Label lblHidden;
        #endregion

        #region 数据对象
        private PRINENOR.Modules.ObneVel.Core.Business.Query.Stat statObj = new PRINENOR.Modules.ObneVel.Core.Business.Query.Stat();
        /// <summary>
        /// 表格数据
        /// </summary>
        public DataTable dtbData;
        /// <summary>
        /// 消费总数
        /// </summary>
        public decimal TotalCharges
        {
            get
            {
                // Convert.ToDecimal returns 0 for a null object, so reading the total before any
                // value has been stored gives 0 rather than throwing.
                return Convert.ToDecimal(ViewState["TotalCharges"]);
            }
            set
            {
                ViewState["TotalCharges"] = value;
            }
        }
        #endregion

        #region  页面加载和事件响应

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // All loading happens only on the initial GET; a search click posts back and then
            // relies on the redirect to reload the page.
            if (!Page.IsPostBack)
            {
                string strWhereSql = "Shop_Code='" + this.ShopCode + "'";
                if (Request.QueryString["issearch"] == null)//没有查询
                {
                    // The default range is the seven days ending today. The upper bound is the
                    // start of tomorrow, so every time of today passes the strict less-than. With
                    // today as day N, the filter becomes Operate_Date > day N-6 and < day N+1.
                    DateTime begindate = DateTime.Today.AddDays(-6);
                    DateTime enddate = DateTime.Today;
                    this.txtBeginDate.Text = begindate.ToString("yyyy-MM-dd");
                    this.txtEndDate.Text = enddate.ToString("yyyy-MM-dd");
                    //构造开始日期和结束日期
                    string BeginDate = begindate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    string EndDate = enddate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    strWhereSql += " AND Operate_Date>'" + BeginDate + "' AND Operate_Date<'" + EndDate + "'";
                }
                else
                {
                    //开始日期
                    string  strDataValue = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(strDataValue) && DataValidator.IsDateTime(strDataValue))
                    {
                        DateTime dtBegin = DateTime.Parse(strDataValue);
                        // The begin bound keeps a time part, so a date-only value becomes midnight
                        // of that day. A missing or invalid begindate adds no lower bound and
                        // leaves the textbox as it was.
                        strWhereSql += " AND Operate_Date>'" + dtBegin.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                        this.txtBeginDate.Text = strDataValue;
                    }
                    //结束日期
                    strDataValue = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(strDataValue) && DataValidator.IsDateTime(strDataValue))
                    {
                        DateTime dt = DateTime.Parse(strDataValue);
                        // Moving the end one day on and comparing with strict less-than includes
                        // the whole entered end day.
                        string newEndDate = dt.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        strWhereSql += " AND Operate_Date<'" + newEndDate + "'";
                        this.txtEndDate.Text = strDataValue;
                    }

                    //日期规则
                    string strDaterule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(strDaterule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            // For an unknown value FindByValue returns null. The resulting
                            // exception is swallowed after ClearSelection has already run, so no
                            // item is left selected.
                            this.ddlDateRule.Items.FindByValue(strDaterule).Selected = true;
                        }
                        catch { }
                    }

                }
                TotalCharges = 0.0m;
                dtbData = statObj.Get_Fukuanfangshi_DataList(strWhereSql);
                // Summing and binding happen only when rows exist and the first row's TotalCharges
                // is not DBNull; otherwise the repeater stays unbound and the total stays 0. For
                // example, rows of 10.50 and 4.25 give 14.75.
                if (dtbData != null && dtbData.Rows.Count > 0 && dtbData.Rows[0]["TotalCharges"] != DBNull.Value)
                {
                    foreach (DataRow dr in dtbData.Rows)
                    {
                        decimal rowCharges = Convert.ToDecimal(dr["TotalCharges"]);
                        TotalCharges = TotalCharges + rowCharges;
                    }

                    this.myRepeater.DataSource = dtbData;
                    this.myRepeater.DataBind();
                }
            }
        }
        /// <summary>
        /// 查询按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            //$ddldaterule,txtbegindate,txtenddate

            string daterule = this.ddlDateRule.SelectedValue;
            string begindate = this.txtBeginDate.Text.Trim();
            string enddate = this.txtEndDate.Text.Trim();
            // The values go into the URL as typed; Page_Load checks them again with
            // DataValidator.IsDateTime before using them.
            string par = "begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&issearch=1";
            // Passing true ends the current request after the redirect, so nothing after this call
            // runs.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + par, true);
        }

        #endregion

    }
}
