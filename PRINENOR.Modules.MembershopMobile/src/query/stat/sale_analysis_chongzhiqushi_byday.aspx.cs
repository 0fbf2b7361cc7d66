/*
 * Builds, on first load only, a report of recharge totals for each day. Query-string filters, or a
 * default range of the last seven days, are turned into WHERE text for
 * Stat.Get_Chongzhiqushi_ByDay_DataList, and the date text boxes and the range label are filled
 * along the way. The rows that come back are spread over every day from the begin text box to the
 * end text box, with 0.00 for days that have no row, and the result goes into dtbData.
 * totalCharges sums that table, RdCnt counts its rows, and rpMain binds to it. LoadChargeTypeItems
 * has to run first so the chargeType parameter can be selected in rblChargeType.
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
    /// 销售分析-交易总额-充值金额趋势分布(按日统计)
    /// </summary>
    public partial class sale_analysis_chongzhiqushi_byday : BasePage_Admin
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
            // All the work happens on the first request. On a postback the public fields keep
            // their starting values (dtbData null, totalCharges 0, RdCnt 0), and rpMain is not
            // bound again here.
            if (!Page.IsPostBack)
            {
                // The list is filled before the search branch so that branch can select the item
                // whose value equals the chargeType parameter.
                LoadChargeTypeItems();

                // This condition is always true, so each filter below can be appended as " AND
                // ..." without checking whether another filter came first.
                string sqlWhere = " 1>0";
                ///进入详细报表 
                if (Request.QueryString["issearch"] == null)
                {
                    // With no issearch parameter the range is the last seven days including today:
                    // begin is today minus 6 and end is today.
                    DateTime endDate = System.DateTime.Today;
                    DateTime beginDate = System.DateTime.Today.AddDays(-6);
                    this.txtBeginDate.Text = DateHelper.GetShortDateString(beginDate);
                    this.txtEndDate.Text = DateHelper.GetShortDateString(endDate);
                    string strBeginDate = beginDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The upper bound is midnight of the day after the end date, and it is
                    // exclusive. A charge made at any time on end day D is still below D+1, so it
                    // is counted.
                    string strEndDate = endDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    sqlWhere += " AND Charge_Date>='" + strBeginDate + "' AND Charge_Date<'" + strEndDate + "'";
                    /// 报表名显示区间
                    this.ltStatDateRange.Text = DateHelper.GetShortDateString(beginDate, "MM.dd") + " ~ " + DateHelper.GetShortDateString(endDate, "MM.dd");
                }
                else ///查询
                {
                    string chargeType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["chargeType"]);
                    ///判断是否筛选条件SQL参数为客户端变量赋值
                    if (!string.IsNullOrEmpty(chargeType))
                    {
                        // Single quotes are doubled so the value stays inside the quoted literal.
                        // An empty or missing chargeType adds no filter, and an empty value is
                        // also what the 全部 item carries.
                        sqlWhere += " AND Charge_Type='" + chargeType.Replace("'", "''") + "'";
                        try
                        {
                            // Setting SelectedValue to a value no item has throws an exception.
                            // The empty catch absorbs it, and after ClearSelection the list is
                            // left with nothing selected.
                            this.rblChargeType.ClearSelection();
                            this.rblChargeType.SelectedValue = chargeType;
                        }
                        catch { }
                    }

                    ///判断是否筛选条件SQL参数为客户端变量赋值
                    string strBeginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(strBeginDate) && DataValidator.IsDateTime(strBeginDate))
                    {
                        // The lower bound keeps any time of day given in the parameter. The raw
                        // text goes into the text box, so the gap-filling code below parses the
                        // same value.
                        sqlWhere += " AND Charge_Date>='" + DateTime.Parse(strBeginDate).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "'";
                        this.txtBeginDate.Text = strBeginDate;
                        // The label starts with the begin date alone, and the end-date step
                        // appends " ~ MM.dd". If only an end date is given, the label reads " ~ "
                        // followed by that date.
                        this.ltStatDateRange.Text = DateHelper.GetShortDateString(DateTime.Parse(strBeginDate), "MM.dd");
                    }
                    ///判断是否筛选条件SQL参数为客户端变量赋值
                    string strEndDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(strEndDate) && DataValidator.IsDateTime(strEndDate))
                    {
                        DateTime dt_strEndDate = DateTime.Parse(strEndDate);
                        string endDateStr = dt_strEndDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        sqlWhere += " AND Charge_Date<'" + endDateStr + "'";
                        this.txtEndDate.Text = strEndDate;
                        this.ltStatDateRange.Text += " ~ " + DateHelper.GetShortDateString(DateTime.Parse(strEndDate), "MM.dd");
                    }
                    // When begin and end are the same text, the label shows a single day instead
                    // of a range. The test compares raw strings, not parsed dates.
                    if (!string.IsNullOrEmpty(strBeginDate) && strBeginDate.Equals(strEndDate) && DataValidator.IsDateTime(strBeginDate))
                    {
                        // Today is recognised only when the parameter is written exactly as
                        // yyyy-MM-dd. Today written in another form takes the else branch and
                        // shows as MM.dd.
                        if (strBeginDate.Equals(System.DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)))
                        {
                            this.ltStatDateRange.Text = "今天";
                        }
                        else
                        {
                            this.ltStatDateRange.Text = DateHelper.GetShortDateString(DateTime.Parse(strBeginDate), "MM.dd");
                        }
                    }
                    /// 日期查询规则
                    string dateRule = context.GetStringFromQueryString("daterule");
                }

                ///绑定 所有日期下的数据源（所有日期 必须在该区间内哦）
                DataTable currDataList = statObj.Get_Chongzhiqushi_ByDay_DataList(sqlWhere);
                #region 虚幻数据表 用于绑定 报表的数据
                // Clone copies the columns of the query result but none of its rows. dtbData
                // therefore starts empty, with the ChargeDate and TotalCharges columns the loop
                // fills.
                dtbData = currDataList.Clone();
                DateTime _BeginDate;
                // The text box holds either the default begin date or a valid begin date from the
                // query. If it cannot be parsed, the range falls back to today minus 6, as in the
                // default branch.
                if (!DateTime.TryParse(txtBeginDate.Text.Trim(), out _BeginDate))
                {
                    _BeginDate = DateTime.Today.AddDays(-6);
                }
                DateTime _EndDate = _BeginDate;
                //结束日期如果有的话 则为其赋值
                try
                {
                    // Empty or unparsable text makes Parse throw, and the catch uses today as the
                    // end instead.
                    _EndDate = DateTime.Parse(txtEndDate.Text.Trim());
                }
                catch
                {
                    _EndDate = System.DateTime.Today;
                }
                // One row is added for each day, with both ends included; today minus 6 through
                // today gives seven rows. An end before the begin adds no rows, which leaves the
                // total and RdCnt at zero.
                for (DateTime date = _BeginDate; date <= _EndDate; date = date.AddDays(1))
                {
                    // Days are matched on MM.dd text, which has to equal the ChargeDate text in
                    // the query result exactly.
                    string _chargeDate = date.ToString("MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                    DataRow dataRow = dtbData.NewRow();

                    bool found = false;
                    foreach (DataRow dr in currDataList.Rows)
                    {
                        string chargeDate = dr["ChargeDate"].ToString();
                        string totalCharges = Convert.ToDecimal(dr["TotalCharges"]).ToString("f2");
                        // The first matching result row supplies the total, formatted with two
                        // decimals, and the search stops there. Any later row with the same key is
                        // ignored.
                        if (_chargeDate == chargeDate)
                        {
                            found = true;
                            dataRow["ChargeDate"] = _chargeDate;
                            dataRow["TotalCharges"] = totalCharges;
                            dtbData.Rows.Add(dataRow);
                            break;
                        }
                    }
                    // A day with no matching result row still gets a row with 0.00, so every day
                    // in the range appears in dtbData.
                    if (!found)
                    {
                        dataRow["ChargeDate"] = _chargeDate;
                        dataRow["TotalCharges"] = "0.00";
                        dtbData.Rows.Add(dataRow);
                    }
                }
                #endregion
                //交易总额
                if (dtbData != null && dtbData.Rows.Count > 0 && dtbData.Rows[0]["TotalCharges"] != DBNull.Value)
                {
                    // Only the first row is checked for DBNull. Every row written above holds a
                    // number, so the loop adds them all; for example 12.50, 0.00 and 3.00 give
                    // 15.50.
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
                // rpMain gets one item for each day in the range, zero days included, in date
                // order.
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
            // The 全部 item has an empty value, and the search branch treats that as no charge type
            // filter.
            this.rblChargeType.Items.Add(new ListItem("全部", ""));
            Array arrBrandType = Enum.GetValues(typeof(PRINENOR.Modules.Membershop.Core.Enums.WalletCharge.ChargeType));
            ListItem item;
            // Each enum value becomes an item whose value is its integer text, which is the form
            // SelectedValue and the Charge_Type filter compare against. The display text comes
            // from ChargeTypeConverter.
            foreach (int i in arrBrandType)
            {
                //转换显示类型名称
                item = new ListItem(ChargeTypeConverter.Convert_Value_ToText(i.ToString()), i.ToString());
                this.rblChargeType.Items.Add(item);
            }
            // Selecting index 0 makes 全部 the default until the search branch selects something
            // else.
            rblChargeType.SelectedIndex = 0;
        }
        #endregion
    }
}
