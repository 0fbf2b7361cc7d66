/*
 * Builds a table of one shop's monthly sales totals over a date range, optionally for a single
 * charge item, and binds it to rpMain. A first visit without "issearch" queries from the first day
 * of the current year to today. Later visits come from btnSearch_Click's redirect and rebuild the
 * filter from the query string. Stat.Get_ItemSale_ByMonth_DataList returns rows keyed by
 * "yyyy.MM". The loop expands them into one row per month in the range, showing only the two-digit
 * month and filling months without sales with "0.00".
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Query;
using PRINENOR.Modules.Membershop.WebBase;
using System.Globalization;
using PRINENOR.BizComponents.SystemBasic.DataInterface;

namespace PRINENOR.Modules.Membershop.leaderquery.stat
{
    /// <summary>
    /// 按年月项目销售数量表
    /// </summary>
    public partial class sale_analysis_itemsale_bymonth : BasePage_Edit
    {
        #region 页面变量
        /// <summary>
        /// 页面绑定的数据
        /// </summary>
        public DataTable dtbData;
        #endregion

        #region 数据访问变量
        /// <summary>
        /// Data-access object used only by Page_Load to run the monthly query.
        /// </summary>
        Stat statObj = new Stat();
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Every query is limited to the current shop, and each later filter is appended
                // with " AND ...".
                string SqlCondition = "Shop_Code='" + ShopCode + "'";
                // "issearch" is present only after the redirect from btnSearch_Click, so its
                // absence marks a first visit.
                if (Request.QueryString["issearch"] == null)
                {
                    //第一次请求，默认查询本年度的值
                    DateTime cur_Date = DateTime.Today;
                    // The default start is the first day of the current year and the default end
                    // is today.
                    DateTime dtm_BeginDate = new DateTime(cur_Date.Year, 1, 1);
                    DateTime dtm_EndDate = DateTime.Today;
                    txtBeginDate.Text = dtm_BeginDate.ToString("yyyy-MM-dd");
                    txtEndDate.Text = dtm_EndDate.ToString("yyyy-MM-dd");

                    //按默认的时间值做查询
                    string beginDate = dtm_BeginDate.ToString("yyyy-MM-dd",CultureInfo.InvariantCulture);
                    // The upper bound is the start of the next day and uses "<", so all of today's
                    // records are included.
                    string endDate = dtm_EndDate.AddDays(1).ToString("yyyy-MM-dd",CultureInfo.InvariantCulture);
                    SqlCondition = SqlCondition + " AND Operate_Date>='" + beginDate + "' AND Operate_Date<'" + endDate + "'";
                }
                else
                {
                    //接收并过滤URL中带入的参数
                    string itemcode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["itemcode"]);
                    if (!string.IsNullOrEmpty(itemcode))
                    {
                        PRINENOR.BizComponents.SystemBasic.Entities.Models.ChargeItemInfo _chargeItem = ChargeItem.GetEntityByItemCode(itemcode);
                        // An RID of 0 means the item was not found; Response.End stops the request
                        // before any query runs.
                        if (_chargeItem.RID == 0)
                        {
                            Response.Write("该项目不存在或已经删除!");
                            Response.End();
                        }

                        // Single quotes are doubled before the code is embedded in the SQL
                        // literal.
                        SqlCondition = SqlCondition + " AND (Item_Code='" + itemcode.Replace("'", "''") + "')";
                        //查询出项目名称信息
                        txtItemName_hiddenValue.Value = itemcode;
                        txtItemName.Text = _chargeItem.Item_Name;
                    }
                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate))
                    {
                        // Unparseable text is still shown in the textbox but adds no clause, and
                        // the fallback below then starts the series in January of this year.
                        if (DataValidator.IsDateTime(begindate))
                            SqlCondition = SqlCondition + " AND Operate_Date>='" + DateTime.Parse(begindate).ToString("yyyy-MM-dd HH:mm:ss",CultureInfo.InvariantCulture) + "'";
                        txtBeginDate.Text = begindate;
                    }
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate))
                    {
                        if (DataValidator.IsDateTime(enddate))
                        {
                            DateTime dt = DateTime.Parse(enddate);
                            // The end date becomes an exclusive bound at the following day.
                            string nextday = dt.AddDays(1).ToString("yyyy-MM-dd",CultureInfo.InvariantCulture);
                            SqlCondition = SqlCondition + " AND Operate_Date<'" + nextday + "'";
                        }
                        txtEndDate.Text = enddate;
                    }
                    string daterule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            // FindByValue returns null for an unknown value; the exception is
                            // swallowed and the list stays cleared.
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch { }
                    }
                }

                DataTable dtb_data = statObj.Get_ItemSale_ByMonth_DataList(SqlCondition);
                // Clone copies the columns only, so dtbData starts empty with the ChargeDate and
                // TotalCharges schema.
                dtbData = dtb_data.Clone();
                DateTime firstDay;
                // The month series is driven by the textbox text, so both branches feed the same
                // loop.
                if (!DateTime.TryParse(txtBeginDate.Text.Trim(), out firstDay))
                    firstDay = new DateTime(DateTime.Today.Year, 1, 1);
                DateTime lastDay = firstDay;
                // If the end text does not parse, the series runs to today.
                try { lastDay = DateTime.Parse(txtEndDate.Text.Trim()); }
                catch { lastDay = DateTime.Today; }
                // Starting at the first of the begin month makes a mid-month start count that
                // whole month. For example, a start on the 15th of month 3 and an end on the 10th
                // of month 6 visit the first of months 3, 4, 5 and 6, giving four rows.
                for (DateTime i = new DateTime(firstDay.Year, firstDay.Month, 1); i <= lastDay; i = i.AddMonths(1))
                {
                    // The match key includes the year, for example "2023.05", and must equal the
                    // ChargeDate text the query returns.
                    string ts = i.ToString("yyyy.MM",CultureInfo.InvariantCulture);
                    // Only the month number is shown, so rows from different years in one range
                    // carry the same label.
                    string tm = i.ToString("MM",CultureInfo.InvariantCulture);
                    DataRow dr = dtbData.NewRow();
                    bool match = false;
                    // This is a linear scan of every returned row for each month, and the first
                    // matching row wins.
                    foreach (DataRow saleRow in dtb_data.Rows)
                    {
                        string saleDate = saleRow["ChargeDate"].ToString();
                        // The total is formatted with two decimals, so 8 becomes "8.00".
                        string saleCharges = Convert.ToDecimal(saleRow["TotalCharges"]).ToString("f2");
                        if (ts == saleDate)
                        {
                            match = true;
                            dr["ChargeDate"] = tm;
                            dr["TotalCharges"] = saleCharges;
                            dtbData.Rows.Add(dr);
                            break;
                        }
                    }
                    // A month without a matching row still gets a zero row, so the series has no
                    // gaps.
                    if (!match)
                    {
                        dr["ChargeDate"] = tm;
                        dr["TotalCharges"] = "0.00";
                        dtbData.Rows.Add(dr);
                    }
                }
                
                rpMain.DataSource = dtbData;
                rpMain.DataBind();
            }
        }

        #region 查询相关
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            string _itemcode = txtItemName_hiddenValue.Value;//项目编号
            string _daterule = ddlDateRule.SelectedValue;//日期范围
            string _beginDate = txtBeginDate.Text.Trim();//开始日期
            string _endDate = txtEndDate.Text.Trim();//截止日期

            // The query string uses exactly the parameter names that Page_Load reads; "issearch=1"
            // selects its else branch.
            string url = "itemcode=" + _itemcode + "&begindate=" + _beginDate + "&enddate=" + _endDate + "&daterule=" + _daterule + "&issearch=1";
            // Passing true ends this postback, and the redirected GET rebuilds the report.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }
        #endregion
    }

}
