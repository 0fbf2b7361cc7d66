/*
 * Shows a per-day series of member counts over a date range, optionally narrowed to one create
 * type. On first load, Page_Load builds a SQL filter on Create_Date and Create_Type, either from a
 * default seven-day range or from the query string, and fetches rows from Stat. It then pads those
 * rows into one row per day for rpMain. btnSearch_Click only redirects to this page with the form
 * values in the URL, so every search is run by the non-postback path of Page_Load.
 * LoadMemberCreateTypeItems must run before Page_Load restores the chosen type.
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

using PRINENOR.BizComponents.Member.Entities.Enums;

namespace PRINENOR.Modules.Membershop.leaderquery
{
    public partial class sale_analysis_huiyuanbanliqushi_byday : BasePage_Edit
    {
        #region 字段
        private Core.Business.Query.Stat statObj = new Stat();
        /// <summary>
        /// Padded per-day table bound to rpMain. It is assigned only on a non-postback request and
        /// stays null on postbacks.
        /// </summary>
        public System.Data.DataTable dtbData;
        #endregion


        #region 页面加载时
        protected void Page_Load(object sender, EventArgs e)
        {
            // Work runs only on the first GET. The search postback redirects here as a new GET
            // with its filters in the query string.
            if (!Page.IsPostBack)
            {
                // Fills the radio list before SelectedValue is restored from the query string
                // below.
                LoadMemberCreateTypeItems();

                // An always-true seed, so that each filter is appended with a leading AND.
                string whereSql = "1>0";

                // With no issearch key, this is a direct visit rather than a search redirect, so
                // the default range is used.
                if (Request.QueryString["issearch"] == null)
                {
                    // Today minus six through today covers seven calendar days, both ends
                    // included.
                    DateTime weekBeginDate = DateTime.Today.AddDays(-6);
                    DateTime WeekCashEndDate = DateTime.Today;
                    this.txtBeginDate.Text = weekBeginDate.ToString("yyyy-MM-dd");
                    this.txtEndDate.Text = WeekCashEndDate.ToString("yyyy-MM-dd");

                    string beginDate = weekBeginDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The exclusive upper bound is tomorrow, so members created at any time today
                    // are counted. With today being the 10th, the clause is Create_Date >= the 4th
                    // and < the 11th.
                    string endDate = WeekCashEndDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    whereSql += " AND Create_Date>='" + beginDate + "' AND Create_Date<'" + endDate + "'";
                }
                else
                {
                    // The filtered value must also parse as an int, and only the parsed number is
                    // written into the clause. The empty first list item adds no filter.
                    string createType = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["createType"]);
                    int createTypeValue;
                    if (!string.IsNullOrEmpty(createType) && int.TryParse(createType, out createTypeValue))
                    {
                        whereSql += " AND Create_Type='" + createTypeValue.ToString() + "'";
                        // SelectedValue throws when no item has this value. The catch keeps the
                        // page working, and the Create_Type filter stays applied.
                        try
                        {
                            this.rblCreateType.ClearSelection();
                            this.rblCreateType.SelectedValue = createType;
                        }
                        catch { }
                    }

                    // The raw begin date enters the clause only when present and accepted by
                    // DataValidator.IsDateTime. Otherwise there is no lower bound and the text box
                    // is not set here.
                    string createDateBegin = this.Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(createDateBegin) && DataValidator.IsDateTime(createDateBegin))
                    {
                        whereSql += " AND Create_Date>='" + createDateBegin + "'";
                        this.txtBeginDate.Text = createDateBegin;
                    }
                    string createDateEnd = this.Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(createDateEnd) && DataValidator.IsDateTime(createDateEnd))
                    {
                        // Parse runs only after the validator check. The next day becomes an
                        // exclusive bound, while the text box shows the date as sent.
                        DateTime queryDate = DateTime.Parse(createDateEnd);
                        string endDate = queryDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        whereSql += " AND Create_Date<'" + endDate + "'";
                        this.txtEndDate.Text = createDateEnd;
                    }

                    // daterule only restores the dropdown selection and adds nothing to whereSql.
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
                // origindt holds only the days that Stat returns. Its Create_Date values are
                // compared below as MM.dd strings, so no other format matches.
                System.Data.DataTable origindt = statObj.Get_Huiyuanbanliqushi_ByDay_DataList(whereSql);
                // Clone copies the columns but no rows; the loop fills dtbData.
                dtbData = origindt.Clone();

                // An empty or unparsable begin date falls back to the start of the default range.
                DateTime begin;
                if (!DateTime.TryParse(this.txtBeginDate.Text.Trim(), out begin))
                {
                    begin = DateTime.Today.AddDays(-6);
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
                // Produces one row per calendar day from begin to end inclusive; the default range
                // gives seven rows. If end is before begin, the repeater is bound to an empty
                // table.
                for (DateTime i = begin; i <= end; i = i.AddDays(1))
                {
                    // The key looks like 03.05 and has no year, so a range longer than a year
                    // matches the same source row for each recurring day.
                    var date = i.ToString("MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                    System.Data.DataRow row = dtbData.NewRow();
                    bool isfind = false;
                    // A linear scan per day: the first source row with an equal key wins, and the
                    // scan stops.
                    foreach (System.Data.DataRow dr in origindt.Rows)
                    {
                        string ChargeDate = dr["Create_Date"].ToString();
                        // The count is converted to a whole number for each row scanned, not only
                        // for the match; a value of 7 is written as 7.
                        string TotalCharges = Convert.ToInt32(dr["TotalMemberCount"]).ToString();
                        if (date == ChargeDate)
                        {
                            isfind = true;
                            row["Create_Date"] = date;
                            row["TotalMemberCount"] = TotalCharges;
                            dtbData.Rows.Add(row);
                            break;
                        }

                    }
                    // Days without source rows get a count of 0, so the repeater shows every day
                    // in the range.
                    if (!isfind)
                    {
                        row["Create_Date"] = date;
                        row["TotalMemberCount"] = "0";
                        dtbData.Rows.Add(row);
                    }
                }


                this.rpMain.DataSource = dtbData;
                this.rpMain.DataBind();
                #endregion
            }
        }
        #endregion


        #region 事件
        /// <summary>
        /// 点击查询按钮触发的事件
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Collects the form values that become the query string read by Page_Load on the
            // redirected request.
            string daterule = this.ddlDateRule.SelectedValue;
            string begindate = this.txtBeginDate.Text.Trim();
            string enddate = this.txtEndDate.Text.Trim();
            string createType = this.rblCreateType.SelectedValue;

            // issearch=1 switches Page_Load to the query-string filters. An empty createType, from
            // the first list item, means no Create_Type filter.
            string parms = "begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&createType=" + createType + "&issearch=1";
            // Passing true ends the current response after the redirect, so the query runs on the
            // next request.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + parms, true);
        }

        /// <summary>
        /// 加载会员创建途径列表
        /// </summary>
        public void LoadMemberCreateTypeItems()
        {
            // This item's empty value is what Page_Load takes as no create-type filter.
            this.rblCreateType.Items.Add(new ListItem("全部", ""));
            // Adds one item per Member.CreateType value, with the number as value and the text
            // from MemberConverter. The int cast in the foreach needs an int-backed enum.
            Array itemValues = Enum.GetValues(typeof(Member.CreateType));
            ListItem item;
            foreach (int itemValue in itemValues)
            {
                item = new ListItem(MemberConverter.CreateTypeConverter.Convert_Value_ToText(itemValue.ToString(), false), itemValue.ToString());
                rblCreateType.Items.Add(item);
            }

            // Selects the empty first item by default; Page_Load may replace it from the query
            // string.
            this.rblCreateType.SelectedIndex = 0;
        }
        #endregion


 
    }
}
