/*
 * Shows a per-shop table from Stat.Get_Xiaofeidangci_DataList for a date range, together with the
 * sum of its TotalCount column. On the first GET, Page_Load builds a filter from ShopCode and one
 * of two date sources: a default seven-day range, or the begindate, enddate and daterule query
 * values. It then queries once, adds up each row's TotalCount into the ViewState-backed property
 * and binds the repeater. btnSearch_Click only redirects back with the form values and issearch=1,
 * so a search is served by Page_Load on a new GET.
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
    public class sale_xiaofeidangci : BasePage_Edit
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
        public int TotalCount
        {
            get
            {
                // Convert.ToInt32 returns 0 for a null object, so an unset entry reads as 0.
                return Convert.ToInt32(ViewState["TotalCount"]);
            }
            set
            {
                ViewState["TotalCount"] = value;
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
            // Only the initial GET loads data; a postback relies on the search redirect to reload
            // the page.
            if (!Page.IsPostBack)
            {
                string strWhereSql = "Shop_Code='" + this.ShopCode + "'";
                if (Request.QueryString["issearch"] == null)//没有查询
                {
                    // The default range is the seven days ending today. The upper bound is the
                    // start of tomorrow, so all of today passes the strict less-than. With today
                    // as day N, the filter is > day N-6 and < day N+1.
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
                        // The begin bound keeps its time part. A missing or invalid begindate adds
                        // no lower bound and leaves the textbox as it was.
                        strWhereSql += " AND Operate_Date>'" + dtBegin.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                        this.txtBeginDate.Text = strDataValue;
                    }
                    //结束日期
                    strDataValue = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(strDataValue) && DataValidator.IsDateTime(strDataValue))
                    {
                        DateTime dt = DateTime.Parse(strDataValue);
                        // Adding one day and using strict less-than includes the whole end day.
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
                            // For an unknown value the null from FindByValue throws. The exception
                            // is caught after ClearSelection has run, so no item is selected.
                            this.ddlDateRule.Items.FindByValue(strDaterule).Selected = true;
                        }
                        catch { }
                    }

                }
                TotalCount = 0;
                dtbData = statObj.Get_Xiaofeidangci_DataList(strWhereSql);
                // Summing and binding happen only when rows exist and the first row's TotalCount
                // is not DBNull; otherwise the repeater stays unbound and the total stays 0. For
                // example, rows of 3 and 5 give 8.
                if (dtbData != null && dtbData.Rows.Count > 0 && dtbData.Rows[0]["TotalCount"] != DBNull.Value)
                {
                    foreach (DataRow dr in dtbData.Rows)
                    {
                        int rowCount = Convert.ToInt32(dr["TotalCount"]);
                        TotalCount = TotalCount + rowCount;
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
            // DataValidator.IsDateTime.
            string par = "begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&issearch=1";
            // Passing true ends this request after the redirect, so nothing after this call runs.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + par, true);
        }

        #endregion

    }
}
