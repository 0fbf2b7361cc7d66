/*
 * Shows a per-day series of TotalCharges for one shop, with a row for every day in the chosen
 * range, including days with no data. On the first GET, Page_Load builds the filter the same way
 * as the other date pages and queries Stat.Get_Jingyingqushi_ByDay_DataList once. It then walks
 * each calendar day from the begin textbox to the end textbox, fills dtbData with the matching
 * source total or 0.00, and binds the repeater. btnSearch_Click reloads the page through a
 * redirect that carries the form values.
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
    public class sale_jingyingqushi_byday : BasePage_Edit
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
                    // The default range is the seven days ending today. The upper bound is the
                    // start of tomorrow, so all of today is included.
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
                        // One day is added and compared with strict less-than, so the whole end
                        // day counts.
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
                            // FindByValue throws and the exception is swallowed.
                            this.ddlDateRule.Items.FindByValue(strDaterule).Selected = true;
                        }
                        catch { }
                    }

                }
                DataTable realData = statObj.Get_Jingyingqushi_ByDay_DataList(strWhereSql);
                
                // Clone copies only the schema, so dtbData starts empty with the same ChargeDate
                // and TotalCharges columns that the loop below fills.
                dtbData = realData.Clone();

                // This reads the textbox, not the query string, so it relies on the textbox
                // holding a parsable date; an empty or unparsable begindate in the URL leaves the
                // textbox blank and the begin date then falls back to the default start, today minus 6.
                DateTime BeginDt;
                if (!DateTime.TryParse(this.txtBeginDate.Text.Trim(), out BeginDt))
                {
                    BeginDt = DateTime.Today.AddDays(-6);
                }
                DateTime EndDt = BeginDt;
                try
                {
                    // A blank or unparsable end textbox falls back to today. If the end is before
                    // the begin, the loop adds no rows.
                    EndDt=DateTime.Parse(this.txtEndDate.Text.Trim());
                }
                catch
                {
                    EndDt = DateTime.Today;
                }

                // The loop is inclusive at both ends: a begin of day N-6 and an end of day N give
                // seven rows.
                for (DateTime dt = BeginDt; dt <= EndDt; dt = dt.AddDays(1))
                {
                    // The key has no year and must equal the source ChargeDate text exactly; for
                    // example, month 3 day 7 gives "03.07".
                    string dayKey = dt.ToString("MM.dd", CultureInfo.InvariantCulture);
                    DataRow newdr = dtbData.NewRow();
                    bool isExist = false;
                    foreach (DataRow dr in realData.Rows)
                    {
                        string chargeDate = dr["ChargeDate"].ToString();
                        // The total is turned into two-decimal text; for example, 15.5 becomes
                        // "15.50".
                        string chargesText = Convert.ToDecimal(dr["TotalCharges"]).ToString("f2");
                        // The first matching source row wins and the scan stops, so at most one
                        // row is added per day.
                        if (dayKey == chargeDate)
                        {
                            isExist = true;
                            newdr["ChargeDate"] = dayKey;
                            newdr["TotalCharges"] = chargesText;
                            dtbData.Rows.Add(newdr);
                            break;
                        }
                    }
                    // Days with no source row still get a row with "0.00", so the series has no
                    // gaps.
                    if (!isExist)
                    {
                        newdr["ChargeDate"] = dayKey;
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
