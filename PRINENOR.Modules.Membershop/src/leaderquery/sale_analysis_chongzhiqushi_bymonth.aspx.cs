/*
 * Shows a per-month series of charge totals, optionally narrowed to one charge type. On first
 * load, Page_Load builds a SQL filter, either from a default range of the current year or from the
 * query string, and fetches rows from Stat. It then pads the result into one row per month between
 * the begin and end dates and binds it to rpMain. btnSearch_Click only redirects to this page with
 * the form values in the query string, so each search is answered by the non-postback path of
 * Page_Load. LoadChargeTypeItems runs first so that a type taken from the query string can be
 * reselected.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.Utils;

using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Business.Query;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.leaderquery
{
    public partial class sale_analysis_chongzhiqushi_bymonth : BasePage_Edit
    {
        #region 字段
        private Core.Business.Query.Stat statObj = new Stat();
        /// <summary>
        /// Padded per-month table bound to rpMain. It is assigned only on a non-postback request
        /// and stays null on postbacks.
        /// </summary>
        public System.Data.DataTable dtbData;
        #endregion


        #region 页面加载时
        protected void Page_Load(object sender, EventArgs e)
        {
            // All work happens on the first GET. A search postback redirects back here as a new
            // GET, carrying its filters in the URL.
            if (!Page.IsPostBack)
            {
                // The list must be filled before Page_Load assigns rblChargeType.SelectedValue
                // below.
                LoadChargeTypeItems();

                // An always-true seed, so that each optional filter can start with AND.
                string whereSql = "1>0";

                // With no issearch key, this is a direct visit rather than a redirect from
                // btnSearch_Click, so the default range applies.
                if (Request.QueryString["issearch"] == null)
                {
                    DateTime ThisMonthFirstDate = DateTime.Today;
                    // The default range runs from the first of January of the current year to
                    // today. If today is the 10th of May, the loop below yields five months,
                    // January to May.
                    DateTime weekBeginDate = new DateTime(ThisMonthFirstDate.Year, 1, 1);
                    DateTime WeekCashEndDate = DateTime.Today;
                    this.txtBeginDate.Text = weekBeginDate.ToString("yyyy-MM-dd");
                    this.txtEndDate.Text = WeekCashEndDate.ToString("yyyy-MM-dd");

                    string beginDate = weekBeginDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The upper bound is tomorrow with a strict less-than, so every row dated
                    // today is included.
                    string endDate = WeekCashEndDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    whereSql += " AND Charge_Date>='" + beginDate + "' AND Charge_Date<'" + endDate + "'";
                }
                else
                {
                    // Only a value that parses as an int adds a type filter, and the parsed number
                    // is what enters the clause. The empty value of the first list item adds none.
                    string chargeType = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["chargeType"]);
                    int chargeTypeValue;
                    if (!string.IsNullOrEmpty(chargeType) && int.TryParse(chargeType, out chargeTypeValue))
                    {
                        whereSql += " AND Charge_Type='" + chargeTypeValue.ToString() + "'";
                        // SelectedValue throws when no item carries this value. The catch keeps
                        // the page loading, and the type filter stays applied.
                        try
                        {
                            this.rblChargeType.ClearSelection();
                            this.rblChargeType.SelectedValue = chargeType;
                        }
                        catch { }
                    }

                    // The raw begin date enters the clause only if it is non-empty and passes
                    // DataValidator.IsDateTime. Otherwise there is no lower bound and the text box
                    // is not set here.
                    string chargeDateBegin = this.Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(chargeDateBegin) && DataValidator.IsDateTime(chargeDateBegin))
                    {
                        whereSql += " AND Charge_Date>='" + chargeDateBegin + "'";
                        this.txtBeginDate.Text = chargeDateBegin;
                    }
                    string chargeDateEnd = this.Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(chargeDateEnd) && DataValidator.IsDateTime(chargeDateEnd))
                    {
                        // Parse runs only after the validator check. The next day is used as an
                        // exclusive bound, so the whole end day counts, while the text box keeps
                        // the date as sent.
                        DateTime queryDate = DateTime.Parse(chargeDateEnd);
                        string endDate = queryDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        whereSql += " AND Charge_Date<'" + endDate + "'";
                        this.txtEndDate.Text = chargeDateEnd;
                    }

                    // daterule only restores the dropdown selection and never reaches whereSql.
                    string daterule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            // FindByValue returns null for an unknown value. The exception is
                            // swallowed, which leaves the dropdown with its selection cleared.
                            this.ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch { }
                    }
                }
                #region 加载数据
                // origindt has rows only for months that Stat returns. Its ChargeDate values are
                // matched below as yyyy.MM strings, so no other format can match.
                System.Data.DataTable origindt = statObj.Get_Chongzhiqushi_ByMonth_DataList(whereSql);
                // Clone copies the schema without rows; the loop adds every row that gets bound.
                dtbData = origindt.Clone();

                // An empty or unparsable begin date falls back to the start of the default range.
                DateTime begin;
                if (!DateTime.TryParse(this.txtBeginDate.Text.Trim(), out begin))
                {
                    begin = new DateTime(DateTime.Today.Year, 1, 1);
                }
                DateTime end = begin;
                try
                {
                    // An end text that cannot be parsed falls back to today.
                    end = DateTime.Parse(this.txtEndDate.Text.Trim());
                }
                catch
                {
                    end = DateTime.Today;
                }
                // Steps one month at a time from the first of the begin month. If end is before
                // begin, no rows are produced.
                for (DateTime i = new DateTime(begin.Year, begin.Month, 1); i <= end; i = i.AddMonths(1))
                {
                    // Given a begin date on the 15th of March and an end date on the 10th of May,
                    // the loop visits the first of March, April and May, then stops at the first
                    // of June.
                    var date = i.ToString("yyyy.MM", System.Globalization.CultureInfo.InvariantCulture);
                    // The row keeps only the two-digit month, so two years in one range show the
                    // same month labels while being matched on their full yyyy.MM key.
                    var month = i.ToString("MM", System.Globalization.CultureInfo.InvariantCulture);
                    System.Data.DataRow row = dtbData.NewRow();
                    bool isfind = false;
                    // A linear scan per month: the first source row with an equal key is used, and
                    // the scan stops.
                    foreach (System.Data.DataRow dr in origindt.Rows)
                    {
                        string ChargeDate = dr["ChargeDate"].ToString();
                        // Formats each total with two decimals, so 1200 becomes 1200.00. The
                        // conversion runs for every row scanned, not only the match.
                        string TotalCharges = Convert.ToDecimal(dr["TotalCharges"]).ToString("f2");
                        if (date == ChargeDate)
                        {
                            isfind = true;
                            row["ChargeDate"] = month;
                            row["TotalCharges"] = TotalCharges;
                            dtbData.Rows.Add(row);
                            break;
                        }

                    }
                    // Months absent from the query result get 0.00, so each month in the range has
                    // a row.
                    if (!isfind)
                    {
                        row["ChargeDate"] = month;
                        row["TotalCharges"] = "0.00";
                        dtbData.Rows.Add(row);
                    }
                }


                this.rpMain.DataSource = dtbData;
                this.rpMain.DataBind();
                #endregion
            }
        }
        #endregion
        /// <summary>
        /// 点击查询按钮触发的事件
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Gathers the form values that become the query string for the redirected request.
            string daterule = this.ddlDateRule.SelectedValue;
            string begindate = this.txtBeginDate.Text.Trim();
            string enddate = this.txtEndDate.Text.Trim();
            string chargeType = this.rblChargeType.SelectedValue;

            // issearch=1 makes Page_Load use these parameters instead of the default range, and an
            // empty chargeType leaves out the type filter.
            string parms = "begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&chargeType=" + chargeType + "&issearch=1";
            // Passing true ends this response after the redirect is issued, so the new request
            // does the querying.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + parms, true);
        }

        /// <summary>
        /// 加载充值类型列表
        /// </summary>
        public void LoadChargeTypeItems()
        {
            // The empty value of this item is what Page_Load reads as no type filter.
            this.rblChargeType.Items.Add(new ListItem("全部", ""));
            // Adds one item per ChargeType enum value, with the number as value and the
            // converter's text as label. Casting each value to int in the foreach needs an
            // int-backed enum.
            Array itemValues = Enum.GetValues(typeof(Core.Enums.WalletCharge.ChargeType));
            ListItem item;
            foreach (int itemValue in itemValues)
            {
                item = new ListItem(Core.Enums.WalletChargeConverter.ChargeTypeConverter.Convert_Value_ToText(itemValue.ToString()), itemValue.ToString());
                rblChargeType.Items.Add(item);
            }

            // Selects the first, empty-valued item by default before Page_Load may restore a type
            // from the query string.
            this.rblChargeType.SelectedIndex = 0;
        }
    }
}
