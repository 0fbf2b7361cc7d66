/*
 * Builds, on first load only, a report of how many members were created each day. Query-string
 * filters, or a default range of the last seven days, are turned into WHERE text for
 * Stat.Get_Huiyuanbanliqushi_ByDay_DataList, and the date text boxes and the range label are
 * filled along the way. The rows that come back are spread over every day from the begin text box
 * to the end text box, with 0 for days that have no row, and the result goes into dtbData.
 * totalCount sums the counts, RdCnt counts the days, and rpMain binds to the table.
 * LoadMemberCreateTypeItems runs first so the requested create type can be selected.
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
using PRINENOR.BizComponents.Member.Entities.Enums;
using static PRINENOR.BizComponents.Member.Entities.Enums.MemberConverter;

namespace PRINENOR.Modules.MembershopMobile.query.stat
{
    /// <summary>
    /// 新增会员统计-新增会员趋势分布统计(按日统计)
    /// </summary>
    public partial class sale_analysis_huiyuanbanli_byday : BasePage_Admin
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
        /// 新增会员
        /// </summary>
        public decimal totalCount = 0m;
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
            // Only the first request builds the report. On a postback dtbData stays null and
            // totalCount and RdCnt stay 0.
            if (!Page.IsPostBack)
            {
                // The items have to be in rblCreateType before the search branch selects one by
                // the createType value.
                LoadMemberCreateTypeItems();

                // This clause is always true, so each condition below can simply be appended with
                // " AND ".
                string sqlWhere = " 1>0";
                ///进入详细报表 
                if (Request.QueryString["issearch"] == null)
                {
                    DateTime endDate = System.DateTime.Today;
                    // With no issearch parameter the range is seven days: today minus 6 through
                    // today.
                    DateTime beginDate = System.DateTime.Today.AddDays(-6);
                    this.txtBeginDate.Text = DateHelper.GetShortDateString(beginDate);
                    this.txtEndDate.Text = DateHelper.GetShortDateString(endDate);
                    string strBeginDate = beginDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The upper bound is midnight after the end day and is exclusive, so members
                    // created at any time on the end day are counted.
                    string strEndDate = endDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    sqlWhere += " AND Create_Date>='" + strBeginDate + "' AND Create_Date<'" + strEndDate + "'";
                    /// 报表名显示区间
                    this.ltStatDateRange.Text = DateHelper.GetShortDateString(beginDate, "MM.dd") + " ~ " + DateHelper.GetShortDateString(endDate, "MM.dd");
                }
                else ///查询
                {
                    ///判断是否筛选条件SQL参数为客户端变量赋值
                    string createType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["createType"]);
                    if (!string.IsNullOrEmpty(createType))
                    {
                        // Doubling single quotes keeps the value inside the literal. An empty or
                        // missing createType, which is the 全部 item's value, adds no Create_Type
                        // filter.
                        sqlWhere += " AND Create_Type='" + createType.Replace("'", "''") + "'";

                        try
                        {
                            this.rblCreateType.ClearSelection();
                            // SelectedValue throws when no item has this value. The empty catch
                            // leaves the list cleared and lets loading go on.
                            this.rblCreateType.SelectedValue = createType;
                        }
                        catch { }
                    }

                    ///判断是否筛选条件SQL参数为客户端变量赋值
                    string strBeginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(strBeginDate) && DataValidator.IsDateTime(strBeginDate))
                    {
                        // The begin bound keeps any time given in the parameter. The raw text is
                        // placed in the text box so the day loop below starts from it.
                        sqlWhere += " AND Create_Date>='" + DateTime.Parse(strBeginDate).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "'";
                        this.txtBeginDate.Text = strBeginDate;
                        // The label starts with the begin date, and the end-date step appends " ~
                        // MM.dd" to it. With only an end date, the label reads " ~ " and that
                        // date.
                        this.ltStatDateRange.Text = DateHelper.GetShortDateString(DateTime.Parse(strBeginDate), "MM.dd");
                    }
                    ///判断是否筛选条件SQL参数为客户端变量赋值
                    string strEndDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(strEndDate) && DataValidator.IsDateTime(strEndDate))
                    {
                        DateTime dt_strEndDate = DateTime.Parse(strEndDate);
                        string endDateStr = dt_strEndDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        sqlWhere += " AND Create_Date<'" + endDateStr + "'";
                        this.txtEndDate.Text = strEndDate;
                        this.ltStatDateRange.Text += " ~ " + DateHelper.GetShortDateString(DateTime.Parse(strEndDate), "MM.dd");
                    }

                    // Identical begin and end text shows a single day instead of a range. Strings
                    // are compared, not dates.
                    if (!string.IsNullOrEmpty(strBeginDate) && strBeginDate.Equals(strEndDate) && DataValidator.IsDateTime(strBeginDate))
                    {
                        // The label shows "今天" only when the parameter is exactly today's date in
                        // yyyy-MM-dd form. Any other form of today shows MM.dd.
                        if (strBeginDate.Equals(System.DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)))
                        {
                            this.ltStatDateRange.Text = "今天";
                        }
                        else
                        {
                            this.ltStatDateRange.Text = DateHelper.GetShortDateString(DateTime.Parse(strBeginDate), "MM.dd");
                        }
                    }

                    ///日期查询规则
                    string dateRule = context.GetStringFromQueryString("daterule");
                }

                ///绑定 所有日期下的数据源（所有日期 必须在该区间内哦）
                DataTable currDataList = statObj.Get_Huiyuanbanliqushi_ByDay_DataList(sqlWhere);
                #region 虚幻数据表 用于绑定 报表的数据
                // Clone gives dtbData the Create_Date and TotalMemberCount columns of the query
                // result, but none of its rows.
                dtbData = currDataList.Clone();
                DateTime _BeginDate;
                // The text box holds either the default begin date or a valid query begin date. If
                // it cannot be parsed, the range starts at today minus 6.
                if (!DateTime.TryParse(txtBeginDate.Text.Trim(), out _BeginDate))
                {
                    _BeginDate = DateTime.Today.AddDays(-6);
                }
                DateTime _EndDate = _BeginDate;
                //结束日期如果有的话 则为其赋值
                try
                {
                    // Empty or bad text makes Parse throw, and the catch falls back to today.
                    _EndDate = DateTime.Parse(txtEndDate.Text.Trim());
                }
                catch
                {
                    _EndDate = System.DateTime.Today;
                }
                // One row is added for each day, both ends included. An end before the begin
                // produces no rows, which leaves totalCount and RdCnt at 0.
                for (DateTime date = _BeginDate; date <= _EndDate; date = date.AddDays(1))
                {
                    // The MM.dd key has to equal the Create_Date text returned by the query
                    // exactly.
                    string _chargeDate = date.ToString("MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                    DataRow dataRow = dtbData.NewRow();

                    bool found = false;
                    foreach (DataRow dr in currDataList.Rows)
                    {
                        string chargeDate = dr["Create_Date"].ToString();
                        // Counts are converted to whole numbers, so the stored text has no
                        // decimals.
                        string totalCharges = Convert.ToInt32(dr["TotalMemberCount"]).ToString();
                        // The first row with a matching day supplies the count, and the search
                        // stops; duplicate keys after it are ignored.
                        if (_chargeDate == chargeDate)
                        {
                            found = true;
                            dataRow["Create_Date"] = _chargeDate;
                            dataRow["TotalMemberCount"] = totalCharges;
                            dtbData.Rows.Add(dataRow);
                            break;
                        }
                    }
                    // A day with no result row gets a count of 0, so every day in the range
                    // appears.
                    if (!found)
                    {
                        dataRow["Create_Date"] = _chargeDate;
                        dataRow["TotalMemberCount"] = "0";
                        dtbData.Rows.Add(dataRow);
                    }
                }
                #endregion
                //新增会员
                if (dtbData != null && dtbData.Rows.Count > 0 && dtbData.Rows[0]["TotalMemberCount"] != DBNull.Value)
                {
                    // Only the first row is checked for DBNull. All filled rows hold whole
                    // numbers, so every day is added; for example 4, 0 and 2 give a totalCount of
                    // 6.
                    foreach (DataRow dr in dtbData.Rows)
                    {
                        int totalnum = Convert.ToInt32(dr["TotalMemberCount"]);
                        totalCount += totalnum;
                    }
                }
                ///记录数
                RdCnt = dtbData.Rows.Count;
                ///绑定分页数据源
                this.rpMain.DataSource = dtbData;
                // rpMain shows one item per day in the range, zero days included.
                this.rpMain.DataBind();
            }
        }
        #endregion

        #region 加载会员创建类型下拉列表
        /// <summary>
        /// 加载会员创建类型下拉列表
        /// </summary>
        public void LoadMemberCreateTypeItems()
        {
            // The empty value of 全部 means no Create_Type filter in the search branch.
            rblCreateType.Items.Add(new ListItem("全部", ""));
            Array arrBrandType = Enum.GetValues(typeof(PRINENOR.BizComponents.Member.Entities.Enums.Member.CreateType));
            ListItem item;
            // Each enum value becomes an item whose value is its integer text, which is the text
            // the createType parameter and SelectedValue use. The label comes from
            // CreateTypeConverter.
            foreach (int i in arrBrandType)
            {
                //转换显示类型名称
                item = new ListItem(CreateTypeConverter.Convert_Value_ToText(i.ToString(), false), i.ToString());
                this.rblCreateType.Items.Add(item);
            }
            // Index 0 makes 全部 selected until the search branch chooses another item.
            rblCreateType.SelectedIndex = 0;
        }
        #endregion
    }
}
