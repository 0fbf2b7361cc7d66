/*
 * Shows monthly TotalCharges for one shop, with a row for every month touched by the chosen range,
 * including months with no data. On the first GET, Page_Load builds the filter, defaulting to the
 * first of the current year through today. It queries Stat.Get_Jingyingqushi_ByMonth_DataList
 * once, then steps month by month, filling dtbData with the matching total or 0.00, and binds the
 * repeater. btnSearch_Click reloads the page through a redirect that carries the form values.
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
    public class sale_jingyingqushi_month : BasePage_Edit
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
        #endregion

        #region  页面加载和事件响应

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                string strWhereSql = "Shop_Code='" + this.ShopCode + "'";
                if (Request.QueryString["issearch"] == null)//没有查询
                {
                    DateTime enddate = DateTime.Today;
                    // The default range runs from the first day of the current year to today, with
                    // the upper bound at the start of tomorrow so all of today is included.
                    DateTime begindate = new DateTime(enddate.Year, 1, 1);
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
                        // The begin bound keeps its time part; a missing or invalid begindate adds
                        // no lower bound.
                        strWhereSql += " AND Operate_Date>'" + dtBegin.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                        this.txtBeginDate.Text = strDataValue;
                    }
                    //结束日期
                    strDataValue = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(strDataValue) && DataValidator.IsDateTime(strDataValue))
                    {
                        DateTime dt = DateTime.Parse(strDataValue);
                        // Adding a day and using strict less-than includes the whole end day.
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
                            // An unknown value leaves nothing selected, because the null from
                            // FindByValue throws and the catch swallows it.
                            this.ddlDateRule.Items.FindByValue(strDaterule).Selected = true;
                        }
                        catch { }
                    }

                }
                DataTable realData = statObj.Get_Jingyingqushi_ByMonth_DataList(strWhereSql);

                // This copies only the schema: dtbData starts empty with the source's columns.
                dtbData = realData.Clone();

                DateTime BeginDt;
                if (!DateTime.TryParse(this.txtBeginDate.Text.Trim(), out BeginDt))
                {
                    // A blank or unparsable begin textbox falls back to the first day of the
                    // current year.
                    BeginDt = new DateTime(DateTime.Today.Year, 1, 1);
                }
                DateTime EndDt = BeginDt;
                try
                {
                    // A blank or unparsable end textbox falls back to today.
                    EndDt = DateTime.Parse(this.txtEndDate.Text.Trim());
                }
                catch
                {
                    EndDt = DateTime.Today;
                }

                // Starting from the first of the begin month makes that month count even when the
                // begin date falls mid-month. Because the end date is never before the first of
                // its own month, the end month is included too. For example, a begin in month 11
                // of year Y and an end in month 2 of Y+1 give four rows.
                for (DateTime dt = new DateTime(BeginDt.Year, BeginDt.Month, 1); dt <= EndDt; dt = dt.AddMonths(1))
                {
                    // monthKey carries the year so it can match ChargeDate text written as year,
                    // dot, two-digit month. mon holds only the two-digit month, which is what gets
                    // shown, so the four rows above display as 11, 12, 01, 02.
                    string monthKey = dt.ToString("yyyy.MM", CultureInfo.InvariantCulture);
                    string mon = dt.ToString("MM", CultureInfo.InvariantCulture);
                    DataRow newdr = dtbData.NewRow();
                    bool isExist = false;
                    foreach (DataRow dr in realData.Rows)
                    {
                        string chargeDate = dr["ChargeDate"].ToString();
                        string chargesText = Convert.ToDecimal(dr["TotalCharges"]).ToString("f2");
                        // The first match wins and the scan stops, so each month gets at most one
                        // row.
                        if (monthKey == chargeDate)
                        {
                            isExist = true;
                            newdr["ChargeDate"] = mon;
                            newdr["TotalCharges"] = chargesText;
                            dtbData.Rows.Add(newdr);
                            break;
                        }
                    }
                    // Months without a source row get "0.00", which keeps the series free of gaps.
                    if (!isExist)
                    {
                        newdr["ChargeDate"] = mon;
                        newdr["TotalCharges"] = "0.00";
                        dtbData.Rows.Add(newdr);
                    }
                }




                this.myRepeater.DataSource = dtbData;
                this.myRepeater.DataBind();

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
            string par = "begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&issearch=1";
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + par, true);
        }

        #endregion

    }
}
