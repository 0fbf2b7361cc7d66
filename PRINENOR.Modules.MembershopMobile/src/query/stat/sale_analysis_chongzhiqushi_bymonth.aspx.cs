/*
 * Builds, on first load only, a report of recharge totals for each month. Query-string filters, or
 * a default range from January 1 of the current year to today, are turned into WHERE text for
 * Stat.Get_Chongzhiqushi_ByMonth_DataList, and the date text boxes and the range label are filled
 * along the way. The rows that come back are spread over every month from the begin month to the
 * end date, with 0.00 for months that have no row, and the result goes into dtbData. totalCharges
 * sums that table, RdCnt counts its months, and rpMain binds to it. LoadChargeTypeItems runs first
 * so the requested charge type can be selected.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.Controls;

using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Query;
using PRINENOR.Modules.Membershop.Core.Enums;
using static PRINENOR.Modules.Membershop.Core.Enums.WalletChargeConverter;

namespace PRINENOR.Modules.MembershopMobile.query.stat
{
    /// <summary>
    /// 销售分析-交易总额-充值金额趋势分布(按月统计)
    /// </summary>
    public partial class sale_analysis_chongzhiqushi_bymonth : BasePage_Admin
    {
        #region 声明变量
        /// <summary>
        /// 实例化统计业务类
        /// </summary>
        Stat statObj = new Stat();
        /// <summary>
        /// 储存绑定数据的数据表
        /// </summary>
        public DataTable dtbData;
        /// <summary>
        /// 充值总额
        /// </summary>
        public decimal totalCharges = 0m;
        /// <summary>
        /// 日期总数
        /// </summary>
        public int RdCnt;
        #endregion 声明变量

        #region 页面载入
        /// <summary>
        /// 页面载入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Nothing is computed on a postback. dtbData then stays null, totalCharges 0 and RdCnt
            // 0, and rpMain is not bound again by this method.
            if (!Page.IsPostBack)
            {
                // The items have to exist before the search branch sets SelectedValue from the
                // chargeType parameter.
                LoadChargeTypeItems();

                // This condition is always true and lets every filter be appended uniformly as "
                // AND ...".
                string sqlWhere = " 1>0";
                ///进入详细报表 
                if (Request.QueryString["issearch"] == null)
                {
                    DateTime curDate = System.DateTime.Today;
                    DateTime endDate = System.DateTime.Today;
                    // With no issearch parameter the range starts on January 1 of today's year and
                    // ends today, so the report covers the year to date.
                    DateTime beginDate = new DateTime(curDate.Year, 1, 1);
                    this.txtBeginDate.Text = DateHelper.GetShortDateString(beginDate);
                    this.txtEndDate.Text = DateHelper.GetShortDateString(endDate);
                    string strBeginDate = beginDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The exclusive upper bound is the day after the end date, so charges made on
                    // the end day itself are still included.
                    string strEndDate = endDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    sqlWhere += " AND Charge_Date>='" + strBeginDate + "' AND Charge_Date<'" + strEndDate + "'";
                    /// 报表名显示区间
                    this.ltStatDateRange.Text = DateHelper.GetShortDateString(beginDate, "yyyy.MM.dd") + " ~ " + DateHelper.GetShortDateString(endDate, "yyyy.MM.dd");
                }
                else///查询
                {
                    string chargeType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["chargeType"]);
                    ///判断是否筛选条件SQL参数为客户端变量赋值
                    if (!string.IsNullOrEmpty(chargeType))
                    {
                        // Doubling single quotes keeps the value inside the quoted literal. An
                        // empty or missing chargeType, which is also the 全部 item's value, leaves
                        // Charge_Type unfiltered.
                        sqlWhere += " AND Charge_Type='" + chargeType.Replace("'", "''") + "'";
                        try
                        {
                            // SelectedValue throws when no item has that value. The empty catch
                            // lets the page go on with the list cleared.
                            this.rblChargeType.ClearSelection();
                            this.rblChargeType.SelectedValue = chargeType;
                        }
                        catch { }
                    }

                    ///判断是否筛选条件SQL参数为客户端变量赋值
                    string strBeginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(strBeginDate) && DataValidator.IsDateTime(strBeginDate))
                    {
                        // The begin bound is written with its time part, so a parameter that
                        // carries a time starts at that moment rather than at midnight.
                        sqlWhere += " AND Charge_Date>='" + DateTime.Parse(strBeginDate).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "'";
                        this.txtBeginDate.Text = strBeginDate;
                        // The begin date alone starts the label, and the end-date step appends " ~
                        // yyyy.MM.dd" to it. With only an end date, the label begins with " ~ ".
                        this.ltStatDateRange.Text = DateHelper.GetShortDateString(DateTime.Parse(strBeginDate), "yyyy.MM.dd");
                    }
                    ///判断是否筛选条件SQL参数为客户端变量赋值
                    string strEndDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(strEndDate) && DataValidator.IsDateTime(strEndDate))
                    {
                        DateTime dt_strEndDate = DateTime.Parse(strEndDate);
                        string endDateStr = dt_strEndDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        sqlWhere += " AND Charge_Date<'" + endDateStr + "'";
                        this.txtEndDate.Text = strEndDate;
                        this.ltStatDateRange.Text += " ~ " + DateHelper.GetShortDateString(DateTime.Parse(strEndDate), "yyyy.MM.dd");
                    }
                    // The same raw begin and end text replaces the range with one day. The
                    // comparison is on strings, not parsed dates.
                    if (!string.IsNullOrEmpty(strBeginDate) && strBeginDate.Equals(strEndDate) && DataValidator.IsDateTime(strBeginDate))
                    {
                        // The text "今天" appears only when the parameter matches today formatted
                        // exactly as yyyy-MM-dd.
                        if (strBeginDate.Equals(System.DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)))
                        {
                            this.ltStatDateRange.Text = "今天";
                        }
                        else
                        {
                            this.ltStatDateRange.Text = DateHelper.GetShortDateString(DateTime.Parse(strBeginDate), "yyyy.MM.dd");
                        }
                    }
                    ///日期查询规则
                    string dateRule = context.GetStringFromQueryString("daterule");
                }
                ///绑定 所有日期下的数据源
                DataTable currDataList = statObj.Get_Chongzhiqushi_ByMonth_DataList(sqlWhere);
                #region 虚幻数据表 用于绑定 报表的数据
                // Clone gives dtbData the query result's columns with no rows, ready to be filled
                // with one row per month.
                dtbData = currDataList.Clone();
                DateTime _BeginDate;
                // An unparsable begin text box falls back to January 1 of the current year,
                // matching the default branch.
                if (!DateTime.TryParse(txtBeginDate.Text.Trim(), out _BeginDate))
                {
                    _BeginDate = new DateTime(DateTime.Today.Year, 1, 1);
                }
                DateTime _EndDate = _BeginDate;
                //结束日期如果有的话 则为其赋值
                try
                {
                    // Parse throws on empty or bad text, and the catch then ends the range today.
                    _EndDate = DateTime.Parse(txtEndDate.Text.Trim());
                }
                catch
                {
                    _EndDate = System.DateTime.Today;
                }
                // The loop starts on the first of the begin month, so every month up to the end
                // date gets a row, e.g. begin 01-31 with end 02-15 gives January and February.
                for (DateTime date = new DateTime(_BeginDate.Year, _BeginDate.Month, 1); date <= _EndDate; date = date.AddMonths(1))
                {
                    // Months are matched on yyyy.MM, so the same month in different years stays
                    // separate, while the row that is kept shows only MM. A range spanning two
                    // years therefore shows repeated month labels.
                    string _chargeDate = date.ToString("yyyy.MM", System.Globalization.CultureInfo.InvariantCulture);
                    string showDate = date.ToString("MM", System.Globalization.CultureInfo.InvariantCulture);
                    DataRow dataRow = dtbData.NewRow();

                    bool found = false;
                    foreach (DataRow dr in currDataList.Rows)
                    {
                        string chargeDate = dr["ChargeDate"].ToString();
                        string totalCharges = Convert.ToDecimal(dr["TotalCharges"]).ToString("f2");
                        // The first matching row's total is copied, formatted with two decimals,
                        // and the search stops. Any other row with the same key is not used.
                        if (_chargeDate == chargeDate)
                        {
                            found = true;
                            dataRow["ChargeDate"] = showDate;
                            dataRow["TotalCharges"] = totalCharges;
                            dtbData.Rows.Add(dataRow);
                            break;
                        }
                    }
                    // A month with no result row still gets a row with 0.00, so every month in the
                    // range is present.
                    if (!found)
                    {
                        dataRow["ChargeDate"] = showDate;
                        dataRow["TotalCharges"] = "0.00";
                        dtbData.Rows.Add(dataRow);
                    }
                }
                #endregion
                //交易总额
                if (dtbData != null && dtbData.Rows.Count > 0 && dtbData.Rows[0]["TotalCharges"] != DBNull.Value)
                {
                    // Only the first row is tested for DBNull. Every row written above holds a
                    // number, so all months are summed; for example 100.00, 0.00 and 25.50 give
                    // 125.50.
                    foreach (DataRow dr in dtbData.Rows)
                    {
                        decimal totalnum = Convert.ToDecimal(dr["TotalCharges"]);
                        totalCharges += totalnum;
                    }
                }
                ///记录数
                RdCnt = dtbData.Rows.Count;
                ///绑定分页数据源
                this.rpMain.DataSource = dtbData;
                // rpMain shows one item per month, in order from the begin month, zero months
                // included.
                this.rpMain.DataBind();
            }
        }
        #endregion

        #region 加载充值方式下拉列表
        /// <summary>
        /// 加载充值方式下拉列表
        /// </summary>
        public void LoadChargeTypeItems()
        {
            // The empty value of 全部 is what the search branch reads as no charge type filter.
            this.rblChargeType.Items.Add(new ListItem("全部", ""));
            Array arrBrandType = Enum.GetValues(typeof(PRINENOR.Modules.Membershop.Core.Enums.WalletCharge.ChargeType));
            ListItem item;
            // Each enum value becomes an item keyed by its integer text, which is the text
            // SelectedValue and the Charge_Type filter compare against. Its label comes from
            // ChargeTypeConverter.
            foreach (int i in arrBrandType)
            {
                //转换显示类型名称
                item = new ListItem(ChargeTypeConverter.Convert_Value_ToText(i.ToString()), i.ToString());
                this.rblChargeType.Items.Add(item);
            }
            // Index 0 makes 全部 the selected default unless the query selects another type.
            rblChargeType.SelectedIndex = 0;
        }
        #endregion
    }
}
