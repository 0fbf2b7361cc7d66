/*
 * Serves a paged member list with a filter form, an Excel export and per-member actions. The
 * search button turns the form into a query string and redirects to the same page. On that
 * non-postback load, Page_Load reads each parameter back, appends a matching AND clause to the
 * inherited SqlCondition, restores the form controls, then counts the rows and totals the account
 * balance. Act handles paging by fetching one page with that condition and the current OrderBy and
 * rendering the repeater to HTML. Extended member columns are loaded once, cached for twenty
 * sliding minutes, and feed the search-field list, the header cells, each row's cells and the
 * export.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Text;
using PRINENOR.BizComponents.Member.ClassLibrary;
using PRINENOR.Utils;

using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.FX.Core;
using PRINENOR.BizComponents.CommonEntities.Enums;


namespace PRINENOR.BizComponents.Member
{
    /// <summary>
    /// Relies on members of the base page that are not declared here: SqlCondition, OrderBy,
    /// IfSearch, RdCnt, PageSize, result, context, keywords_ToolTip, SaveCurrentPageIndex and
    /// BindDataAndPager. Act and RpMainData override base members, so the base page drives paging
    /// through them.
    /// </summary>
    public class member_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One Member business object per page instance. Every query in this page goes through it,
        /// including counts, totals, the export and extended-column lookups.
        /// </summary>
        Core.Business.Member memberObj = new Core.Business.Member();
        /// <summary>
        /// Filled only on the first, non-postback load and null on later requests of the same page.
        /// That is why ShowExtendColumnHeaders checks for null and myRepeater_ItemDataBound reads
        /// the cached copy instead.
        /// </summary>
        public List<BizEntityExtendColumnInfo> extendColumns;

        /// <summary>
        /// Controls declared in the markup. Each drop-down and text-box pair below carries an
        /// operator and a value for one numeric filter, and their contents travel between requests
        /// through the query string built in btnSearch_Click.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlMemberCreateType;
        protected DropDownList ddlMemberStatus;
        protected DropDownList ddlMemberLevel;
        protected DropDownList ddlGotMemberCardFlag;
        protected DropDownList ddlSearchField;
        protected TextBox txtKeyWords;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected DropDownList ddlAccountBalanceOperator;
        protected PRINENOR.Controls.TextBox txtAccountBalance;
        protected DropDownList ddlPointOperator;
        protected PRINENOR.Controls.TextBox txtPoints;
        protected DropDownList ddlTotalConsumeAmountOperator;
        protected PRINENOR.Controls.TextBox txtTotalConsumeAmount;
        protected DropDownList ddlTotalChargeAmountOperator;
        protected PRINENOR.Controls.TextBox txtTotalChargeAmount;
        protected DropDownList ddlTotalPointCardChargeAmountOperator;
        protected PRINENOR.Controls.TextBox txtTotalPointCardChargeAmount;
        protected DropDownList ddlTotalChargeCountOperator;
        protected PRINENOR.Controls.TextBox txtTotalChargeCount;
        protected DropDownList ddlTotalConsumeCountOperator;
        protected PRINENOR.Controls.TextBox txtTotalConsumeCount;
        protected DropDownList ddlOrderBy;
        protected Button btnSearch;
        protected Repeater myRepeater;
        protected HiddenField hfCurrPage;

        /// <summary>
        /// Sum of account balances over the rows matched by SqlCondition. It is set on first load
        /// and kept in ViewState so it survives postbacks; when nothing was stored,
        /// Convert.ToDecimal of null yields 0.
        /// </summary>
        protected decimal TotalAccountBalance
        {
            get { return Convert.ToDecimal(ViewState["TotalAccountBalance"]); }
            set { ViewState["TotalAccountBalance"] = value; }
        }

        #region 页面加载时
        /// <summary>
        /// 页面加载时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e)
        {
            // All filter parsing happens only on a fresh GET. btnSearch_Click always redirects, so
            // every search arrives here as a non-postback request.
            if (!Page.IsPostBack)
            {
                extendColumns = memberObj.GetExtendColumns();
                // The list is cached under an application-wide key with a twenty-minute sliding
                // expiry, so the repeater's item binder can find it on later requests where the
                // field is null. Each first load overwrites the entry.
                Cache.Insert("MEMBERINFO_EXTENDCOLUMNS", extendColumns, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));

                LoadMemberCreateTypeItems();
                LoadMemberStatusItems();
                LoadMemberLevels();
                LoadMemberGotCardFlagItems();

                // Must run after extendColumns is assigned above and before the query string is
                // parsed, because an ex_ search field is accepted only if ddlSearchField already
                // holds it.
                LoadExtendColumns();

                SaveCurrentPageIndex(hfCurrPage);

                //初始化默认状态
                IfSearch = false;
                // 1>0 is an always-true seed, so every later filter can be appended the same way
                // as " AND ...". RID DESC is the default order, which LoadMainData rewrites for
                // SQL2000.
                SqlCondition = "1>0";
                OrderBy = "RID DESC";

                // Without issearch the page was not reached through btnSearch_Click. The list is
                // then limited to members created within the last year, and the begin-date box
                // shows that bound.
                if (Request.QueryString["issearch"] == null)
                {
                    // The invariant culture keeps the yyyy-MM-dd form regardless of the server
                    // culture, so the date literal appended below always has the same shape.
                    txtBeginDate.Text = DateTime.Now.AddYears(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Create_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    //是否存在关键字词、搜索范围
                    #region 是否存在关键字词、搜索范围
                    string keywords = Request.QueryString["keywords"];
                    if (!string.IsNullOrEmpty(keywords))
                    {
                        // The hyphen is swapped for '|' for the duration of the filter call and
                        // swapped back afterwards, so a hyphen comes out of this block as it went
                        // in. Any '|' already in the keywords also comes back as '-'.
                        keywords = keywords.Replace("-", "|");
                        keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);
                        keywords = keywords.Replace("|", "-");
                    }
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword filter needs both the text and a field code. With either one
                    // missing, neither the clause nor the keyword box is set.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        // " AND" is appended first; each branch below then adds the rest of the
                        // clause, starting with a space.
                        SqlCondition += " AND";

                        txtKeyWords.Text = keywords;
                        string searchFieldName = "";
                        // Always true here, since the enclosing condition already required a
                        // non-empty searchField.
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Codes 1 to 9 map to fixed column names and must match the values
                            // btnSearch_Click sends from ddlSearchField.
                            if (searchField == "1")
                            {
                                searchFieldName = "CardNo";
                            }
                            else if (searchField == "2")
                            {
                                searchFieldName = "MobileNo";
                            }
                            else if (searchField == "3")
                            {
                                searchFieldName = "Member_Name";
                            }
                            else if (searchField == "3")
                            {
                                searchFieldName = "Member_Name";
                            }
                            else if (searchField == "4")
                            {
                                searchFieldName = "MemberID";
                            }
                            else if (searchField == "5")
                            {
                                // Birth-date search compares month and day only, so a keyword for
                                // the 17th of May matches members born on 17 May of any year. An
                                // invalid date appends " 1=1", which keeps the already appended "
                                // AND" well-formed and applies no filter.
                                searchFieldName = "BirthDate";

                                if (DataValidator.IsDateTime(keywords))
                                {
                                    string birthdate = keywords.Replace("'", "''");
                                    SqlCondition += " (month(BirthDate) = month('" + birthdate + "') and day(BirthDate) = day('" + birthdate + "'))";
                                }
                                else
                                {
                                    SqlCondition += " 1=1";
                                }
                            }
                            else if (searchField == "6")
                            {
                                searchFieldName = "Operator_Name";
                            }
                            else if (searchField == "7")
                            {
                                searchFieldName = "Introducer_ID";
                            }
                            else if (searchField == "8")
                            {
                                searchFieldName = "Salesman_Name";
                            }
                            else if (searchField == "9")
                            {
                                searchFieldName = "Shop_Name";
                            }
                            else if (searchField.ToLower().StartsWith("ex_") && ddlSearchField.Items.FindByValue(searchField) != null)
                            {
                                //扩展字段
                                searchFieldName = searchField;
                            }
                            else
                            {
                                // Any other code, including an ex_ name that ddlSearchField does
                                // not list, aborts the request with an exception instead of
                                // building a clause.
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }

                        // The birth-date branch has already written its complete clause. Only the
                        // other fields get the column name and a comparison appended here.
                        if (searchField != "5")
                        {
                            SqlCondition += " " + searchFieldName;
                            if (searchField.ToLower().StartsWith("ex_"))
                            {
                                //判断扩展字段的类型
                                string extendcolumntype = "";
                                // This local list shadows the field and is fetched again from the
                                // business object rather than taken from the cache. The column is
                                // found by case-insensitive name; when none matches, the type
                                // stays empty and the final else falls back to LIKE.
                                List<BizEntityExtendColumnInfo> extendColumns = memberObj.GetExtendColumns();
                                var extendColumnsInfo = extendColumns.Find(p => p.Col_Name.ToLower() == searchField.ToLower());
                                if (extendColumnsInfo != null)
                                {
                                    extendcolumntype = extendColumnsInfo.Col_DataType;
                                }
                                //extendcolumntype:1: 文本，支持模糊查询
                                if (extendcolumntype == "1" || extendcolumntype=="5")
                                {
                                    // Single quotes in the keyword are doubled inside the literal.
                                    // For example, ab'c gives " LIKE '%ab''c%'".
                                    SqlCondition += " LIKE '%" + keywords.Replace("'", "''") + "%'";
                                }
                                //extendcolumntype:2:数值型,3:美元，只支持精确查询
                                else if (extendcolumntype == "4")
                                {
                                    //4:日期型扩展字段
                                    if (!DataValidator.IsDateTime(keywords))
                                    {
                                        // An invalid date for a date-type column ends the whole
                                        // response with a plain message, so no list is rendered
                                        // for this request.
                                        Response.Write("查询条件不是有效的日期格式！");
                                        Response.End();
                                        return;
                                    }
                                    else
                                    {
                                        SqlCondition += "='" + keywords.Replace("'", "''") + "'";
                                    }
                                }
                                else if ((extendcolumntype == "2" || extendcolumntype == "3") && DataValidator.IsDecimal(keywords))
                                {
                                    // Numeric types compare exactly and unquoted, which is why the
                                    // value must first pass IsDecimal. A numeric column whose
                                    // keyword is not a decimal falls through to the LIKE branch
                                    // below.
                                    SqlCondition += "=" + keywords;
                                }
                                //如果不能把扩展字段以外的其他字段当作扩展字段解析
                                else
                                {
                                    SqlCondition += " LIKE '%" + keywords.Replace("'", "''") + "%'";
                                }
                            }
                            else
                            {
                                SqlCondition += " LIKE '%" + keywords.Replace("'", "''") + "%'";
                            }
                        }

                        try
                        {
                            // FindByValue returns null when no item matches, so setting Selected
                            // then throws. The empty catch swallows that, leaving the list with
                            // nothing selected after ClearSelection. The same pattern repeats for
                            // each filter below.
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch
                        {
                        }
                        // Set together with each appended clause; how it is used is up to the base
                        // page.
                        IfSearch = true;
                    }
                    #endregion

                    // 办卡渠道
                    #region  办卡渠道
                    string createtype = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("createtype"));
                    if (!string.IsNullOrEmpty(createtype))
                    {
                        // The create type is compared as a quoted string, with single quotes
                        // doubled inside it.
                        SqlCondition += " AND Create_Type='" + createtype.Replace("'", "''") + "'";
                        IfSearch = true;

                        try
                        {
                            ddlMemberCreateType.ClearSelection();
                            ddlMemberCreateType.Items.FindByValue(createtype).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                    #endregion
                    //覆盖页面会员状态标化
                    #region 覆盖页面会员状态标化
                    int status = context.GetIntFromQueryString("status");
                    // -1 stands for a missing status here. Any other integer, including 0, adds an
                    // equality clause with the number quoted as text.
                    if (status != -1)
                    {
                        SqlCondition += " AND Status='" + status.ToString() + "'";
                        IfSearch = true;
                        try
                        {
                            ddlMemberStatus.ClearSelection();
                            ddlMemberStatus.Items.FindByValue(status.ToString()).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                    #endregion
                    //会员级别
                    #region 会员级别
                    string levelcode = context.GetStringFromQueryString("level");
                    levelcode = SecurityHelper.FiltrateSqlInjectionCharacters(levelcode);
                    if (!string.IsNullOrEmpty(levelcode))
                    {
                        SqlCondition += " AND Level_Code='" + levelcode.Replace("'", "''") + "'";
                        IfSearch = true;
                        try
                        {
                            ddlMemberLevel.ClearSelection();
                            ddlMemberLevel.Items.FindByValue(levelcode.ToString()).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                    #endregion

                    //覆盖页面会员领卡标志
                    #region 覆盖页面会员领卡标志
                    string gotmembercardflag = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("gotcardflag"));
                    if (!string.IsNullOrEmpty(gotmembercardflag))
                    {
                        // The got-card flag, like the level code above, is compared as a quoted
                        // string.
                        SqlCondition += " AND Got_MemberCard_Flag='" + gotmembercardflag.Replace("'", "''") + "'";
                        IfSearch = true;
                        try
                        {
                            ddlGotMemberCardFlag.ClearSelection();
                            ddlGotMemberCardFlag.Items.FindByValue(gotmembercardflag).Selected = true;
                        }
                        catch
                        {
                        }
                    }

                    #endregion

                    //账户余额
                    #region 账户余额
                    string accoperator = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("accopr"));
                    string accbalance = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("accbalance"));
                    // The operator arrives with '=' written as '$' (see btnSearch_Click) and must
                    // pass IsCompareOperator, and the value must be a decimal. For example, accopr
                    // ">$" with accbalance 100 appends " AND Account_Balance>=100". If any check
                    // fails, the filter is dropped without a message.
                    if (!string.IsNullOrEmpty(accoperator) && !string.IsNullOrEmpty(accbalance) && IsCompareOperator(accoperator) && DataValidator.IsDecimal(accbalance))
                    {
                        // The '$' is turned back into '=' before FindByValue, so the drop-down is
                        // matched against its own '=' values.
                        accoperator = accoperator.Replace("$", "=");
                        SqlCondition += " AND Account_Balance" + accoperator + accbalance;
                        IfSearch = true;
                        try
                        {
                            ddlAccountBalanceOperator.ClearSelection();
                            ddlAccountBalanceOperator.Items.FindByValue(accoperator).Selected = true;
                        }
                        catch
                        {
                        }
                        txtAccountBalance.Text = accbalance;
                    }
                    #endregion
                    //账户积分
                    #region 账户积分
                    string pointoperator = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("pointopr"));
                    string points = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("points"));
                    // Points accept only integers, unlike the balance, so a value such as 10.5
                    // drops this filter silently.
                    if (!string.IsNullOrEmpty(pointoperator) && !string.IsNullOrEmpty(points) && IsCompareOperator(pointoperator) && DataValidator.IsInt(points))
                    {
                        pointoperator = pointoperator.Replace("$", "=");
                        SqlCondition += " AND Account_Points" + pointoperator + points;
                        IfSearch = true;
                        try
                        {
                            ddlPointOperator.ClearSelection();
                            ddlPointOperator.Items.FindByValue(pointoperator).Selected = true;
                        }
                        catch
                        {
                        }
                        txtPoints.Text = points;
                    }
                    #endregion

                    //累计消费
                    #region 累计消费
                    string consumeoperator = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("consumeopr"));
                    string totalconsume = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("totalconsume"));
                    if (!string.IsNullOrEmpty(consumeoperator) && !string.IsNullOrEmpty(totalconsume) && IsCompareOperator(consumeoperator) && DataValidator.IsDecimal(totalconsume))
                    {
                        consumeoperator = consumeoperator.Replace("$", "=");
                        SqlCondition += " AND Total_Consume_Amount" + consumeoperator + totalconsume;
                        IfSearch = true;
                        try
                        {
                            ddlTotalConsumeAmountOperator.ClearSelection();
                            ddlTotalConsumeAmountOperator.Items.FindByValue(consumeoperator).Selected = true;
                        }
                        catch
                        {
                        }
                        txtTotalConsumeAmount.Text = totalconsume;
                    }
                    #endregion
                    //累计充值
                    #region 累计充值
                    string chargeoperator = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("chargeopr"));
                    string totalcharge = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("totalcharge"));
                    if (!string.IsNullOrEmpty(chargeoperator) && !string.IsNullOrEmpty(totalcharge) && IsCompareOperator(chargeoperator) && DataValidator.IsDecimal(totalcharge))
                    {
                        chargeoperator = chargeoperator.Replace("$", "=");
                        SqlCondition += " AND Total_Charge_Amount" + chargeoperator + totalcharge;
                        IfSearch = true;
                        try
                        {
                            ddlTotalChargeAmountOperator.ClearSelection();
                            ddlTotalChargeAmountOperator.Items.FindByValue(chargeoperator).Selected = true;
                        }
                        catch
                        {
                        }
                        txtTotalChargeAmount.Text = totalcharge;
                    }
                    #endregion

                    //累计充次
                    #region 累计充次
                    string pointcardchargeoperator = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("pointcardchargeopr"));
                    string totalpointcardcharge = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("totalpointcardcharge"));
                    // Point-card charge totals use the same operator scheme and decimal check as
                    // the balance filter.
                    if (!string.IsNullOrEmpty(pointcardchargeoperator) && !string.IsNullOrEmpty(totalpointcardcharge) && IsCompareOperator(pointcardchargeoperator) && DataValidator.IsDecimal(totalpointcardcharge))
                    {
                        pointcardchargeoperator = pointcardchargeoperator.Replace("$", "=");
                        SqlCondition += " AND Total_PointCardCharge_Amount" + pointcardchargeoperator + totalpointcardcharge;
                        IfSearch = true;
                        try
                        {
                            ddlTotalPointCardChargeAmountOperator.ClearSelection();
                            ddlTotalPointCardChargeAmountOperator.Items.FindByValue(pointcardchargeoperator).Selected = true;
                        }
                        catch
                        {
                        }
                        txtTotalPointCardChargeAmount.Text = totalpointcardcharge;
                    }
                    #endregion
                    //充值次数
                    #region  充值次数
                    string chargecountoperator = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("chargecountopr"));
                    string chargecount = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("chargecount"));
                    // Counts, like points, must be integers to be applied.
                    if (!string.IsNullOrEmpty(chargecountoperator) && !string.IsNullOrEmpty(chargecount) && IsCompareOperator(chargecountoperator) && DataValidator.IsInt(chargecount))
                    {
                        chargecountoperator = chargecountoperator.Replace("$", "=");
                        SqlCondition += " AND Total_Charge_Count" + chargecountoperator + chargecount;
                        IfSearch = true;
                        try
                        {
                            ddlTotalChargeCountOperator.ClearSelection();
                            ddlTotalChargeCountOperator.Items.FindByValue(chargecountoperator).Selected = true;
                        }
                        catch
                        {
                        }
                        txtTotalChargeCount.Text = chargecount;
                    }
                    #endregion
                    //消费次数
                    #region 消费次数
                    string consumecountoperator = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("consumecountopr"));
                    string consumecount = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("consumecount"));
                    if (!string.IsNullOrEmpty(consumecountoperator) && !string.IsNullOrEmpty(consumecount) && IsCompareOperator(consumecountoperator) && DataValidator.IsInt(consumecount))
                    {
                        consumecountoperator = consumecountoperator.Replace("$", "=");
                        SqlCondition += " AND Total_Consume_Count" + consumecountoperator + consumecount;
                        IfSearch = true;
                        try
                        {
                            ddlTotalConsumeCountOperator.ClearSelection();
                            ddlTotalConsumeCountOperator.Items.FindByValue(consumecountoperator).Selected = true;
                        }
                        catch
                        {
                        }
                        txtTotalConsumeCount.Text = consumecount;
                    }
                    #endregion


                    //是否存在开始日期结束日期、日期搜索范围规则
                    #region 存在开始日期结束日期、日期搜索范围规则
                    string begindate = Request.QueryString["begindate"];
                    // The begin date is inclusive. When issearch is present, the one-year default
                    // is never applied, so without this parameter there is no lower bound.
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        SqlCondition += " AND Create_Date>='" + begindate.Replace("'", "''") + "'";
                        txtBeginDate.Text = begindate;
                        IfSearch = true;
                    }
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        DateTime dtenddate = DateTime.Parse(enddate);
                        // The end date is made inclusive by adding a day and comparing with '<'.
                        // An end date of the 31st becomes Create_Date < the 1st of the next month,
                        // so records timed during the 31st still match. Re-formatting also drops
                        // any time part the input had.
                        string ed = dtenddate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Create_Date<'" + ed + "'";
                        txtEndDate.Text = enddate;
                        IfSearch = true;
                    }
                    string daterule = context.GetStringFromQueryString("daterule");
                    // The date rule only restores the drop-down selection; no clause here depends
                    // on it.
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                    #endregion
                    //排序
                    #region 排序
                    string orderby = context.GetStringFromQueryString("orderby");
                    orderby = SecurityHelper.FiltrateSqlInjectionCharacters(orderby);
                    // Only a value that exists in ddlOrderBy is taken, and each '|' in it becomes
                    // a space, so Create_Date|DESC yields Create_Date DESC. Otherwise the RID DESC
                    // default stays.
                    if (!string.IsNullOrEmpty(orderby) && ddlOrderBy.Items.FindByValue(orderby) != null)
                    {
                        OrderBy = orderby.Replace("|", " ");
                        try
                        {
                            ddlOrderBy.ClearSelection();
                            ddlOrderBy.Items.FindByValue(orderby).Selected = true;
                        }
                        catch
                        {
                        }
                    }

                    #endregion
                }



                //列表页统计项
                #region 列表
                RdCnt = memberObj.GetMemberDataListCnt(SqlCondition);
                // The row count above and this balance total both use the final SqlCondition and
                // run once per search. The total comes back through the out parameter and is kept
                // in ViewState via TotalAccountBalance.
                decimal accounttbalance = 0.0m;
                memberObj.GetTotalAccountBalance(SqlCondition, out accounttbalance);
                TotalAccountBalance = accounttbalance;
                #endregion




            }
        }
        #endregion

        /// <summary>
        /// 重载绑定数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL2000 the two RID orders are rewritten to cast RID to int, so RID DESC
                // becomes cast(RID as int) DESC and rows sort numerically. Every other OrderBy
                // value, and both RID orders on other versions, pass through unchanged.
                string mySortBy = OrderBy;
                if (mySortBy == "RID ASC")
                {
                    mySortBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (mySortBy == "RID DESC")
                {
                    mySortBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }
                // Fetches only page currPage of PageSize rows, then hands the table to the base
                // page's BindDataAndPager.
                DataTable dt = memberObj.GetMemberDataList(currPage, PageSize, SqlCondition, mySortBy);

                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // On failure, the message goes into result in place of the rendered list, and
                // false tells Act to stop before rendering.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 这里可以进行自己的处理
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg"></param>
        /// <param name="pageIndex"></param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo reuses the stored RdCnt. CompletePageTo first recounts with the current
            // SqlCondition, so the pager reflects rows added or removed since the search.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    RdCnt = memberObj.GetMemberDataListCnt(SqlCondition);
                }
                // pageIndex must parse as an integer; Int32.Parse throws otherwise.
                if (!LoadMainData(Int32.Parse(pageIndex)))
                {
                    return;
                }

                // The repeater is rendered to an HTML string and returned through result instead
                // of the whole page being redrawn.
                PRINENOR.Utils.Control ctrl = new PRINENOR.Utils.Control();
                result = ctrl.RenderControl(this.myRepeater);
            }
            else
            {
                // customArg is read as ids$value: the text before the first '$' is the id list and
                // the segment after it is the value. A customArg without '$' makes the [1] index
                // throw before any check runs.
                string customValue = customArg.Split(new char[] { '$' })[1];
                string idstext = customArg.Split(new char[] { '$' })[0];

                // An empty id list ends the response with an ERROR-prefixed message.
                if (idstext.Length <= 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }

                if (actName == "Del")
                {
                    // Deleting is refused by throwing, so no Del action reaches the data layer
                    // from here.
                    throw new Exception("会员不允许删除！");
                }
                else if (actName == "SetStatus")
                {
                    // SetStatus changes nothing on the server; it returns "Server:SetStatus:"
                    // followed by the value and the id list in result. Any other action name
                    // leaves result as it was.
                    result = "Server:" + actName + ":" + customValue + ":" + idstext;
                }
            }
        }

        #region excel导出
        /// <summary>
        /// excel导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string mySortBy = OrderBy;
            // Export reads every matching row, not one page, and uses OrderBy as stored, without
            // the SQL2000 RID cast that LoadMainData applies.
            DataTable dt = memberObj.GetMemberDataList(SqlCondition, mySortBy);

            DataTable myDt = new DataTable();
            myDt.TableName = "会员列表";

            // This list fixes the sheet's column order: standard fields, then every extended
            // column, then creation and referral fields. Each source row must contain every one of
            // these names, or the copy below throws.
            List<DataColumn> mydcs = new List<DataColumn>();
            mydcs.Add(new DataColumn() { ColumnName = "Create_Type", Caption = "办理类型" });
            mydcs.Add(new DataColumn() { ColumnName = "MemberID", Caption = "会员ID" });
            mydcs.Add(new DataColumn() { ColumnName = "Member_Name", Caption = "会员姓名" });
            mydcs.Add(new DataColumn() { ColumnName = "Sex", Caption = "性别" });
            mydcs.Add(new DataColumn() { ColumnName = "BirthDate", Caption = "出生日期" });
            mydcs.Add(new DataColumn() { ColumnName = "IDCardNo", Caption = "身份证号" });
            mydcs.Add(new DataColumn() { ColumnName = "Province_Name", Caption = "联系地址-省" });
            mydcs.Add(new DataColumn() { ColumnName = "City_Name", Caption = "联系地址-市" });
            mydcs.Add(new DataColumn() { ColumnName = "District_Name", Caption = "联系地址-区/县" });
            mydcs.Add(new DataColumn() { ColumnName = "Contact_Address", Caption = "联系地址-街道/乡镇村门牌号" });
            mydcs.Add(new DataColumn() { ColumnName = "CardNo", Caption = "会员卡号" });
            mydcs.Add(new DataColumn() { ColumnName = "MobileNo", Caption = "手机号" });
            mydcs.Add(new DataColumn() { ColumnName = "Password", Caption = "会员密码" });
            mydcs.Add(new DataColumn() { ColumnName = "WeixinNo", Caption = "微信" });
            mydcs.Add(new DataColumn() { ColumnName = "Email", Caption = "Email" });
            mydcs.Add(new DataColumn() { ColumnName = "Account_Balance", Caption = "账户余额" });
            mydcs.Add(new DataColumn() { ColumnName = "Total_Charge_Amount", Caption = "累计充值" });
            mydcs.Add(new DataColumn() { ColumnName = "Total_Withdraw_Amount", Caption = "累计提现" });
            mydcs.Add(new DataColumn() { ColumnName = "Total_Consume_Amount", Caption = "累计消费" });
            mydcs.Add(new DataColumn() { ColumnName = "Total_PointCardCharge_Amount", Caption = "累计充次" });
            mydcs.Add(new DataColumn() { ColumnName = "Total_PointCardConsume_Amount", Caption = "累计划次" });
            mydcs.Add(new DataColumn() { ColumnName = "Total_BeDonated_Amount", Caption = "累计受赠" });
            mydcs.Add(new DataColumn() { ColumnName = "Total_DonatedConsume_Amount", Caption = "赠品划次" });
            mydcs.Add(new DataColumn() { ColumnName = "Total_Charge_Count", Caption = "充值次数" });
            mydcs.Add(new DataColumn() { ColumnName = "Total_Consume_Count", Caption = "消费次数" });
            mydcs.Add(new DataColumn() { ColumnName = "Level_Name", Caption = "会员级别" });
            mydcs.Add(new DataColumn() { ColumnName = "Account_Points", Caption = "账户积分" });

            // Every extended column is exported, whether or not Col_ShowInList marks it for the
            // on-screen list.
            List<BizEntityExtendColumnInfo> extendColumns = memberObj.GetExtendColumns();

            foreach (BizEntityExtendColumnInfo item in extendColumns)
            {
                mydcs.Add(new DataColumn() { ColumnName = item.Col_Name, Caption = item.Col_Title });
            }

            mydcs.Add(new DataColumn() { ColumnName = "Create_Date", Caption = "办卡日期" });
            mydcs.Add(new DataColumn() { ColumnName = "Salesman_Name", Caption = "客户经理" });
            mydcs.Add(new DataColumn() { ColumnName = "Introducer_ID", Caption = "推荐人卡号" });
            mydcs.Add(new DataColumn() { ColumnName = "Introducer_Name", Caption = "推荐人姓名" });
            mydcs.Add(new DataColumn() { ColumnName = "Status", Caption = "会员状态" });
            mydcs.Add(new DataColumn() { ColumnName = "Remark", Caption = "备注" });

            foreach (DataColumn mydc in mydcs)
            {
                // DataType is never set on these columns, so it keeps the default string type and
                // every copied value is stored as text.
                DataColumn dc = new DataColumn();
                dc.ColumnName = mydc.ColumnName;
                dc.DataType = mydc.DataType;
                dc.Caption = mydc.Caption;
                myDt.Columns.Add(dc);
            }

            foreach (DataRow row in dt.Rows)
            {
                DataRow myNewRow = myDt.NewRow();
                foreach (DataColumn myDc in myDt.Columns)
                {
                    // Each value is copied first and then overwritten for the three special
                    // columns.
                    myNewRow[myDc.ColumnName] = row[myDc.ColumnName];
                    if (myDc.ColumnName == "Status")
                    {
                        // Status codes are exported as display text from MemberStatusConverter.
                        myNewRow[myDc.ColumnName] = MemberStatusConverter.Convert_Value_ToText(row[myDc.ColumnName].ToString());
                    }
                    else if (myDc.ColumnName == "Password")
                    {
                        // Passwords are always exported blank.
                        myNewRow[myDc.ColumnName] = "";
                    }
                    else if (myDc.ColumnName == "Introducer_ID")
                    {
                        string introducerid = row[myDc.ColumnName].ToString();
                        string introducercardno = "";
                        // The introducer's card number is looked up by MemberID among the rows of
                        // this same export. An introducer outside the filtered set, or an empty
                        // Introducer_ID, exports as an empty cell.
                        DataRow[] introducerfind = dt.Select("MemberID='" + introducerid.Replace("'", "''") + "'");
                        if (introducerfind != null && introducerfind.Length > 0)
                        {
                            introducercardno = introducerfind[0]["CardNo"].ToString();
                        }
                        myNewRow[myDc.ColumnName] = introducercardno;
                    }
                }
                myDt.Rows.Add(myNewRow);
            }
            List<DataTable> dts = new List<DataTable>();
            dts.Add(myDt);
            // The table name is passed as the first argument, along with a list holding only this
            // table.
            ExcelHelper.ExportToExcel_AspNet(myDt.TableName, dts, "");



        }
        #endregion

        #region 查询
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to keywords_ToolTip counts as no keyword, so the hint shown in the box is
            // never searched for.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchfield = ddlSearchField.SelectedValue;
            string createtype = ddlMemberCreateType.SelectedValue;
            string status = ddlMemberStatus.SelectedValue;
            string levelcode = ddlMemberLevel.SelectedValue;
            string gotcardflag = ddlGotMemberCardFlag.SelectedValue;
            string daterule = ddlDateRule.SelectedValue;
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();
            string accoperator = this.ddlAccountBalanceOperator.SelectedValue;
            string accbalance = this.txtAccountBalance.Text.Trim();
            string pointoperator = this.ddlPointOperator.SelectedValue;
            string points = this.txtPoints.Text.Trim();
            string consumeoperator = this.ddlTotalConsumeAmountOperator.SelectedValue;
            string totalconsume = this.txtTotalConsumeAmount.Text.Trim();
            string chargeoperator = this.ddlTotalChargeAmountOperator.SelectedValue;
            string totalcharge = this.txtTotalChargeAmount.Text.Trim();
            string pointcardchargeoperator = this.ddlTotalPointCardChargeAmountOperator.SelectedValue;
            string totalpointcardcharge = this.txtTotalPointCardChargeAmount.Text.Trim();
            string chargecountoperator = this.ddlTotalChargeCountOperator.SelectedValue;
            string chargecount = this.txtTotalChargeCount.Text.Trim();
            string consumecountoperator = this.ddlTotalConsumeCountOperator.SelectedValue;
            string consumecount = this.txtTotalConsumeCount.Text.Trim();
            string orderby = this.ddlOrderBy.SelectedValue;
            // Only the keywords are URL-encoded; the other values go into the query string as they
            // are. issearch=1 tells Page_Load to skip the one-year default and parse these
            // parameters instead.
            string args = "keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchfield + "&createtype=" + createtype + "&gotcardflag=" + gotcardflag + "&status=" + status + "&level=" + levelcode + "&begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&orderby=" + orderby + "&issearch=1";
            // A numeric filter is sent only when it has an operator and a valid, non-empty number.
            // '=' in the operator is written as '$', so ">=" travels as ">$"; Page_Load reverses
            // this.
            if (accoperator != "" && accbalance != "" && DataValidator.IsDecimal(accbalance))
            {
                args += "&accopr=" + accoperator.Replace("=", "$") + "&accbalance=" + accbalance;
            }
            if (pointoperator != "" && points != "" && DataValidator.IsInt(points))
            {
                args += "&pointopr=" + pointoperator.Replace("=", "$") + "&points=" + points;
            }
            if (consumeoperator != "" && totalconsume != "" && DataValidator.IsDecimal(totalconsume))
            {
                args += "&consumeopr=" + consumeoperator.Replace("=", "$") + "&totalconsume=" + totalconsume;
            }
            if (chargeoperator != "" && totalcharge != "" && DataValidator.IsDecimal(totalcharge))
            {
                args += "&chargeopr=" + chargeoperator.Replace("=", "$") + "&totalcharge=" + totalcharge;
            }
            if (pointcardchargeoperator != "" && totalpointcardcharge != "" && DataValidator.IsDecimal(totalpointcardcharge))
            {
                args += "&pointcardchargeopr=" + pointcardchargeoperator.Replace("=", "$") + "&totalpointcardcharge=" + totalpointcardcharge;
            }
            if (chargecountoperator != "" && chargecount != "" && DataValidator.IsInt(chargecount))
            {
                args += "&chargecountopr=" + chargecountoperator.Replace("=", "$") + "&chargecount=" + chargecount;
            }
            if (consumecountoperator != "" && consumecount != "" && DataValidator.IsInt(consumecount))
            {
                args += "&consumecountopr=" + consumecountoperator.Replace("=", "$") + "&consumecount=" + consumecount;
            }
            // A pagesize already in the query string is carried over to the new URL.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                args += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Redirecting with endResponse true ends this postback; the search itself runs on the
            // resulting GET.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + args, true);
        }
        #endregion

        #region 操作条件变化时窗口刷新
        /// <summary>
        /// Each filter drop-down change runs the same search and redirect as the button, so the
        /// form's other current values go along too.
        /// </summary>
        protected void ddlMemberCreateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        protected void ddlMemberStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        protected void ddlMemberLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        protected void ddlGotMemberCardFlag_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        #endregion

        public void LoadMemberCreateTypeItems()
        {
            // The leading item has an empty value, which Page_Load treats as no create-type
            // filter. The other list loaders below add the same kind of prompt item.
            this.ddlMemberCreateType.Items.Add(new ListItem("办理类型", ""));
            Array createTypes = Enum.GetValues(typeof(PRINENOR.BizComponents.Member.Entities.Enums.Member.CreateType));
            // Unboxing each enum value to int requires the enum's underlying type to be int;
            // otherwise the loop throws InvalidCastException.
            foreach (int createType in createTypes)
            {
                ListItem li = new ListItem(PRINENOR.BizComponents.Member.Entities.Enums.MemberConverter.CreateTypeConverter.Convert_Value_ToText(createType.ToString(), false), createType.ToString());
                this.ddlMemberCreateType.Items.Add(li);
            }
        }
        public void LoadMemberStatusItems()
        {
            this.ddlMemberStatus.Items.Add(new ListItem("会员状态", ""));
            Array memberStatuses = Enum.GetValues(typeof(MemberStatus));
            foreach (int memberStatus in memberStatuses)
            {
                ListItem li = new ListItem(MemberStatusConverter.Convert_Value_ToText(memberStatus.ToString()), memberStatus.ToString());
                this.ddlMemberStatus.Items.Add(li);
            }
        }
        public void LoadMemberLevels()
        {
            // Levels are listed by Level_Value ascending. The prompt item is inserted after
            // DataBind because DataBind replaces the list's items unless AppendDataBoundItems is
            // set.
            DataTable dt = MemberLevelDict.GetDataList("", "Level_Value ASC");
            this.ddlMemberLevel.DataSource = dt;
            this.ddlMemberLevel.DataTextField = "Level_Name";
            this.ddlMemberLevel.DataValueField = "Level_Code";
            this.ddlMemberLevel.DataBind();
            this.ddlMemberLevel.Items.Insert(0, new ListItem("会员级别", ""));
        }
        public void LoadMemberGotCardFlagItems()
        {
            this.ddlGotMemberCardFlag.Items.Add(new ListItem("领卡标志", ""));
            Array flags = Enum.GetValues(typeof(PRINENOR.BizComponents.Member.Entities.Enums.Member.GotCardFlag));
            foreach (int flag in flags)
            {
                ListItem li = new ListItem(PRINENOR.BizComponents.Member.Entities.Enums.MemberConverter.GotCardFlagConverter.Convert_Value_ToText(flag.ToString(), false), flag.ToString());
                this.ddlGotMemberCardFlag.Items.Add(li);
            }
        }
        /// <summary>
        /// 扩展字段载入
        /// </summary>
        public void LoadExtendColumns()
        {
            // Appends each extended column after the fixed search fields, using Col_Name as the
            // value; Page_Load accepts an ex_ search field only when it is listed here. Throws if
            // extendColumns has not been assigned.
            foreach (BizEntityExtendColumnInfo extendcol in extendColumns)
            {
                this.ddlSearchField.Items.Add(new ListItem(extendcol.Col_Title, extendcol.Col_Name));
            }
        }
        /// <summary>
        /// 生成扩展字段的表头
        /// </summary>
        /// <returns></returns>
        public string ShowExtendColumnHeaders()
        {
            // Emits one header cell per extended column whose Col_ShowInList equals the string
            // form of YesNo.Yes, with its width in pixels from Col_Width. It uses the field, so it
            // returns an empty string on any request where extendColumns was not loaded.
            StringBuilder sb = new StringBuilder();
            if (extendColumns != null)
            {
                foreach (BizEntityExtendColumnInfo extendcol in extendColumns)
                {
                    if (extendcol.Col_ShowInList == ((int)YesNo.Yes).ToString())
                    {
                        sb.Append("<td style=\"width:" + extendcol.Col_Width + "px;text-align:center;\">" + extendcol.Col_Title + "</td>");
                    }
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// 绑定扩展字段值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void myRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items carry no data row and are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            { //datarow     
                DataRowView drv = (DataRowView)e.Item.DataItem;
                Literal ltExtendColumns = (Literal)e.Item.FindControl("ltExtendColumns");
                // Prefers the cached list and asks the business object again when the entry has
                // expired. The Col_ShowInList test matches the one in ShowExtendColumnHeaders, so
                // each row gets as many cells as the header.
                List<BizEntityExtendColumnInfo> extendColumns = (List<BizEntityExtendColumnInfo>)Cache["MEMBERINFO_EXTENDCOLUMNS"];
                if (extendColumns == null)
                {
                    extendColumns = memberObj.GetExtendColumns();
                }
                if (extendColumns != null)
                {
                    StringBuilder sb = new StringBuilder();
                    string fieldvalue;
                    foreach (BizEntityExtendColumnInfo extendcol in extendColumns)
                    {
                        if (extendcol.Col_ShowInList == ((int)YesNo.Yes).ToString("d"))
                        {
                            fieldvalue = drv[extendcol.Col_Name].ToString();
                            // Date-type ("4") values are shown as yyyy-MM-dd with the time
                            // dropped; DBNull keeps the empty string from ToString. Every value is
                            // HTML-encoded before it goes into its cell.
                            if (extendcol.Col_DataType == "4" && drv[extendcol.Col_Name] != DBNull.Value)
                            {
                                //如果是日期型扩展字段，需转换格式，不显示时分秒
                                DateTime dt = Convert.ToDateTime(drv[extendcol.Col_Name]);
                                fieldvalue = dt.ToString("yyyy-MM-dd");
                            }
                            sb.Append("<td style=\"text-align:" + extendcol.Col_DataTextAlign + ";\">" + Server.HtmlEncode(fieldvalue) + "</td>");
                        }
                    }
                    ltExtendColumns.Text = sb.ToString();
                }
            }
        }

        /// <summary>
        /// 取禁用属性值
        /// </summary>
        /// <param name="accountState"></param>
        /// <returns></returns>
        public string GetDisablePropertyValue(byte accountState)
        {
            // Returns an empty string for every accountState.
            return "";
        }

        /// <summary>
        /// 判断是否为比较运算符（"$"代表"="）
        /// </summary>
        /// <param name="op"></param>
        /// <returns></returns>
        private static bool IsCompareOperator(string op)
        {
            // '$' is read as '=' before matching, so both the URL form (">$") and the plain form
            // (">=") pass. Anything else, including an empty string, fails.
            switch (op.Replace("$", "="))
            {
                case "=":
                case ">":
                case "<":
                case ">=":
                case "<=":
                case "<>":
                case "!=":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gives the base page the repeater that paging binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return myRepeater;
            }
        }
    }
}
