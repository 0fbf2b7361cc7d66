/*
 * Lists members for a short-message send screen and adds the ones the operator picks to a
 * per-session send list held in SMSSendTemp. On a first GET, Page_Load fills the filter drop-downs
 * and then turns query-string filters into a SQL WHERE fragment (SqlCondition) and a sort order.
 * It counts the matching rows and stores both strings, MachineKey-protected, in hidden fields.
 * btnSearch_Click never queries; it redirects to the same page with the filters in the query
 * string, so Page_Load rebuilds the condition from them. Later requests with act=add or act=get
 * read the protected condition back from the posted hidden fields, and Act handles paging through
 * LoadMainData.
 */
using Dalrora.UPMS.API;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.FX.Core;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Modules.Membershop.Core.Models.SMS;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Security;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Business.Basic;

namespace PRINENOR.Modules.Membershop.sms
{
    public partial class sms_send_takemember : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Requests that carry an act value are answered in the first block and return at once, so
        /// none of the page set-up below runs for them. Their answer goes through ResponseOk,
        /// ResponseError or Response.End.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            string actName = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(actName))
            {
                actName = actName.ToLower();
                // act=add registers members for sending; Add reports failure through errorInfo,
                // which is passed to ResponseError as is.
                if (actName == "add")
                {
                    string errorInfo;
                    bool added = Add(out errorInfo);
                    if (added)
                    {
                        ResponseOk();
                    }
                    else
                    {
                        ResponseError(errorInfo);
                    }
                    return;
                }
                else if (actName == "get")
                {
                    string data;
                    string errorInfo;
                    // act=get writes the comma-joined member IDs as the whole response body, with
                    // no status prefix, and ends the response there.
                    bool result = GetAll(out data, out errorInfo);
                    if (result)
                    {
                        Response.Write(data);
                        Response.End();
                    }
                    else
                    {
                        ResponseError(errorInfo);
                    }
                    return;
                }
                else
                {
                    ResponseError("未知的参数值：act=" + actName);
                    return;
                }

            }

            if (!this.Page.IsPostBack)
            {
                // The drop-downs must be filled before the query-string handling below, because it
                // selects items with FindByValue, which finds nothing in an empty list.
                LoadMemberStatusItems();
                LoadMemberLevels();
                LoadExtendColumns();

                SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = false;
                // "1>0" is a condition that always holds, so every later filter can be appended as
                // " AND ..." without checking whether a clause came before it.
                SqlCondition = "1>0";
                this.OrderBy = "RID DESC";

                // A request without issearch is a first visit. It gets a default filter: members
                // created on or after the same day one year earlier, formatted yyyy-MM-dd with the
                // invariant culture.
                if (Request.QueryString["issearch"] == null)
                {
                    //加载会员清单时，将默认查询作为关键查询条件
                    txtBeginDate.Text = DateTime.Now.AddYears(-1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Create_Date>='" + txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else
                {
                    //查询关键字
                    string keywords = Request.QueryString["keywords"];
                    if (!string.IsNullOrEmpty(keywords))
                    {
                        //因为卡号中包含“-”，在安全过滤时会被删除，这里暂时替换为“|”，安全过滤后再换回
                        keywords = keywords.Replace("-", "|");
                        keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);
                        keywords = keywords.Replace("|", "-");
                    }

                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword clause is added only when both the keyword and the field selector
                    // are present; if either is missing, the keyword is ignored.
                    if ((string.IsNullOrEmpty(keywords) == false) && (string.IsNullOrEmpty(searchField) == false))
                    {
                        // " AND" is appended before the field is known. Every branch below must
                        // therefore add a complete predicate: the birth-date branch adds its own,
                        // or " 1=1" when the keyword is not a date, and the others add "field
                        // LIKE/= value".
                        SqlCondition += " AND";
                        txtKeyWords.Text = keywords;

                        string filed = "";
                        if (string.IsNullOrEmpty(searchField) == false)
                        {
                            // The numbered searchfield values "1" to "9" select fixed member
                            // columns. Any value starting with "ex_" names an extension column
                            // added by LoadExtendColumns, and anything else throws out of
                            // Page_Load without being caught.
                            if (searchField == "1")
                            {
                                filed = "CardNo";
                            }
                            else if (searchField == "2")
                            {
                                filed = "MobileNo";
                            }
                            else if (searchField == "3")
                            {
                                filed = "Member_Name";
                            }
                            else if (searchField == "4")
                            {
                                filed = "MemberID";
                            }
                            else if (searchField == "5")
                            {
                                filed = "BirthDate";
                                if (DataValidator.IsDateTime(keywords))
                                {
                                    string date = keywords;
                                    // Compares only the month and day of BirthDate with the
                                    // keyword date, so members born on that day in any year match.
                                    SqlCondition += " (month(BirthDate) = month('" + date + "') and day(BirthDate) = day('" + date + "'))";
                                }
                                else
                                {
                                    SqlCondition += " 1=1";
                                }
                            }
                            else if (searchField == "6")
                            {
                                filed = "Operator_Name";
                            }
                            else if (searchField == "7")
                            {
                                filed = "Introducer_ID";
                            }
                            else if (searchField == "8")
                            {
                                filed = "Salesman_Name";
                            }
                            else if (searchField == "9")
                            {
                                filed = "Shop_Name";
                            }
                            else if (searchField.ToLower().StartsWith("ex_"))
                            {
                                filed = searchField;
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }
                        if (searchField != "5")
                        {
                            SqlCondition += " " + filed;
                            // For an extension column, its Col_DataType picks the comparison. "1"
                            // and "5" use LIKE; "4" must parse as a date and uses ='...'; "2" and
                            // "3" must parse as a decimal and use an unquoted =; any other type,
                            // or a column not found, falls back to LIKE.
                            if (searchField.ToLower().StartsWith("ex_"))
                            {
                                string datatype = "";
                                List<BizEntityExtendColumnInfo> extColumns = PRINENOR.BizComponents.Member.API.Member.GetExtendColumns();
                                // The column is matched by name ignoring case. If none matches,
                                // datatype stays "" and the final else branch applies.
                                BizEntityExtendColumnInfo model = extColumns.Find(p => p.Col_Name.ToLower() == searchField.ToLower());
                                if (model != null)
                                {
                                    datatype = model.Col_DataType;
                                }
                                if (datatype == "1" || datatype == "5")
                                {
                                    SqlCondition += " LIKE '%" + keywords + "%'";
                                }
                                else if (datatype == "4")
                                {
                                    if (!DataValidator.IsDateTime(keywords))
                                    {
                                        Response.Write("查询条件不是有效的日期格式！");
                                        // Response.End aborts the request thread, so the append
                                        // after this if is never reached when the check fails.
                                        Response.End();
                                    }

                                    SqlCondition += "='" + keywords + "'";
                                }
                                else if (datatype == "2" || datatype == "3")
                                {
                                    if (!DataValidator.IsDecimal(keywords))
                                    {
                                        Response.Write("查询条件不是有效的数字格式！");
                                        Response.End();
                                    }

                                    SqlCondition += "=" + keywords;
                                }
                                else
                                {
                                    SqlCondition += " LIKE '%" + keywords + "%'";
                                }
                            }
                            else
                            {
                                SqlCondition += " LIKE '%" + keywords + "%'";
                            }
                        }


                        // FindByValue returns null when the value is not in the list. The Selected
                        // assignment then throws and the empty catch swallows it, leaving no item
                        // selected while the filter stays in SqlCondition. The same pattern
                        // restores each drop-down below.
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }
                        this.IfSearch = true;
                    }

                    // -1 is taken to mean that no usable status was supplied, so no status clause
                    // is added.
                    int status = this.context.GetIntFromQueryString("status");
                    if (status != -1)
                    {
                        SqlCondition += " AND Status='" + status.ToString() + "'";
                        this.IfSearch = true;
                        try
                        {
                            ddlMemberStatus.ClearSelection();
                            ddlMemberStatus.Items.FindByValue(status.ToString()).Selected = true;
                        }
                        catch { }
                    }

                    string level = this.context.GetStringFromQueryString("level");
                    level = SecurityHelper.FiltrateSqlInjectionCharacters(level);
                    if (!string.IsNullOrEmpty(level))
                    {
                        SqlCondition += " AND Level_Code='" + level.ToString() + "'";
                        this.IfSearch = true;
                        try
                        {
                            ddlMemberLevel.ClearSelection();
                            ddlMemberLevel.Items.FindByValue(level.ToString()).Selected = true;
                        }
                        catch { }
                    }

                    string accopr = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("accopr"));
                    string accbalance = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("accbalance"));
                    // Balance, points and total-consumed filters need an operator, a value that is
                    // a decimal, and an operator value present in its drop-down. The charge and
                    // count filters further down check only that both parts are non-empty.
                    if (!string.IsNullOrEmpty(accopr) && !string.IsNullOrEmpty(accbalance)
                        && ddlAccountBalanceOperator.Items.FindByValue(accopr) != null
                        && DataValidator.IsDecimal(accbalance))
                    {
                        // Reverses the "=" to "$" substitution made in btnSearch_Click. For
                        // example, ">$" becomes ">=" before the operator and number are appended
                        // without quotes.
                        accopr = accopr.Replace("$", "=");
                        SqlCondition += " AND Account_Balance" + accopr + accbalance;
                        this.IfSearch = true;
                        try
                        {
                            ddlAccountBalanceOperator.ClearSelection();
                            ddlAccountBalanceOperator.Items.FindByValue(accopr).Selected = true;
                        }
                        catch { }
                        this.txtAccountBalance.Text = accbalance;
                    }

                    string pointopr = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("pointopr"));
                    string points = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("points"));
                    if (!string.IsNullOrEmpty(pointopr) && !string.IsNullOrEmpty(points)
                        && ddlPointOperator.Items.FindByValue(pointopr) != null
                        && DataValidator.IsDecimal(points))
                    {
                        pointopr = pointopr.Replace("$", "=");
                        SqlCondition += " AND Account_Points" + pointopr + points;
                        this.IfSearch = true;
                        try
                        {
                            ddlPointOperator.ClearSelection();
                            ddlPointOperator.Items.FindByValue(pointopr).Selected = true;
                        }
                        catch { }
                        this.txtPoints.Text = points;
                    }

                    string consumeopr = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("consumeopr"));
                    string totalconsumer = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("totalconsume"));
                    if (!string.IsNullOrEmpty(consumeopr) && !string.IsNullOrEmpty(totalconsumer)
                        && ddlTotalConsumeAmountOperator.Items.FindByValue(consumeopr) != null
                        && DataValidator.IsDecimal(totalconsumer))
                    {
                        consumeopr = consumeopr.Replace("$", "=");
                        SqlCondition += " AND Total_Consume_Amount" + consumeopr + totalconsumer;
                        this.IfSearch = true;
                        try
                        {
                            ddlTotalConsumeAmountOperator.ClearSelection();
                            ddlTotalConsumeAmountOperator.Items.FindByValue(consumeopr).Selected = true;
                        }
                        catch { }
                        this.txtTotalConsumeAmount.Text = totalconsumer;
                    }

                    string chargeopr = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("chargeopr"));
                    string totalcharge = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("totalcharge"));
                    if (!string.IsNullOrEmpty(chargeopr) && !string.IsNullOrEmpty(totalcharge))
                    {
                        chargeopr = chargeopr.Replace("$", "=");
                        SqlCondition += " AND Total_Charge_Amount" + chargeopr + totalcharge;
                        this.IfSearch = true;
                        try
                        {
                            ddlTotalChargeAmountOperator.ClearSelection();
                            ddlTotalChargeAmountOperator.Items.FindByValue(chargeopr).Selected = true;
                        }
                        catch { }
                        this.txtTotalChargeAmount.Text = totalcharge;
                    }

                    string pointcardchargeopr = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("pointcardchargeopr"));
                    string totalpointcardchargeamount = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("totalpointcardcharge"));
                    if (!string.IsNullOrEmpty(pointcardchargeopr) && !string.IsNullOrEmpty(totalpointcardchargeamount))
                    {
                        pointcardchargeopr = pointcardchargeopr.Replace("$", "=");
                        SqlCondition += " AND Total_PointCardCharge_Amount" + pointcardchargeopr + totalpointcardchargeamount;
                        this.IfSearch = true;
                        try
                        {
                            ddlTotalPointCardChargeAmountOperator.ClearSelection();
                            ddlTotalPointCardChargeAmountOperator.Items.FindByValue(pointcardchargeopr).Selected = true;
                        }
                        catch { }
                        this.txtTotalPointCardChargeAmount.Text = totalpointcardchargeamount;
                    }

                    string chargecountopr = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("chargecountopr"));
                    string chargecount = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("chargecount"));
                    if (!string.IsNullOrEmpty(chargecountopr) && !string.IsNullOrEmpty(chargecount))
                    {
                        chargecountopr = chargecountopr.Replace("$", "=");
                        SqlCondition += " AND Total_Charge_Count" + chargecountopr + chargecount;
                        this.IfSearch = true;
                        try
                        {
                            ddlTotalChargeCountOperator.ClearSelection();
                            ddlTotalChargeCountOperator.Items.FindByValue(chargecountopr).Selected = true;
                        }
                        catch { }
                        this.txtTotalChargeCount.Text = chargecount;
                    }

                    string consumecountopr = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("consumecountopr"));
                    string consumecount = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("consumecount"));
                    if (!string.IsNullOrEmpty(consumecountopr) && !string.IsNullOrEmpty(consumecount))
                    {
                        consumecountopr = consumecountopr.Replace("$", "=");
                        SqlCondition += " AND Total_Consume_Count" + consumecountopr + consumecount;
                        this.IfSearch = true;
                        try
                        {
                            ddlTotalConsumeCountOperator.ClearSelection();
                            ddlTotalConsumeCountOperator.Items.FindByValue(consumecountopr).Selected = true;
                        }
                        catch { }
                        this.txtTotalConsumeCount.Text = consumecount;
                    }

                    //开始时间
                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        SqlCondition += " AND Create_Date>='" + begindate + "'";
                        txtBeginDate.Text = begindate;
                        this.IfSearch = true;
                    }

                    //结束时间
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        DateTime endDate = DateTime.Parse(enddate);
                        // The end date is moved forward one day and compared with <. An end date
                        // of day D becomes Create_Date < D+1, so records created at any time on D
                        // are still included.
                        string _enddate = endDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Create_Date<'" + _enddate + "'";
                        txtEndDate.Text = enddate;
                        this.IfSearch = true;
                    }

                    //开始和结束时间的限制规则
                    string daterule = this.context.GetStringFromQueryString("daterule");
                    // The date rule only restores the drop-down selection; it adds nothing to
                    // SqlCondition.
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch { }
                    }

                    //排序

                    string orderby = this.context.GetStringFromQueryString("orderby");
                    orderby = SecurityHelper.FiltrateSqlInjectionCharacters(orderby);
                    // Accepts only a single identifier, optionally followed by |ASC or |DESC in
                    // any case. "RID|DESC" passes and becomes "RID DESC"; anything else keeps the
                    // default "RID DESC".
                    if (!string.IsNullOrEmpty(orderby) && Regex.IsMatch(orderby, @"^[A-Za-z_][A-Za-z0-9_]*(\|(ASC|DESC))?$", RegexOptions.IgnoreCase))
                    {
                        this.OrderBy = orderby.Replace("|", " ");
                    }
                }

                // The condition and sort order travel to the browser encrypted and signed by
                // MachineKey, and Add and GetAll decode them from the posted form. Changing how
                // either string is built changes what those later requests select.
                hfSQLCondition.Value = ProtectFieldValue(this.SqlCondition);
                hfOrderBy.Value = ProtectFieldValue(this.OrderBy);

                // The total row count for the current condition, used by the pager.
                this.RdCnt = PRINENOR.BizComponents.Member.API.Member.GetMemberDataListCnt(this.SqlCondition);
            }
        }

        #region 实现基类的虚拟方法

        /// <summary>
        /// Loads one page of members for the current condition and binds it through the base class.
        /// On an exception it puts the message in result and returns false instead of throwing.
        /// </summary>
        private bool LoadMainData(int currPage)
        {


            try
            {
                string orderby = this.OrderBy;
                // Only the two default RID orders are rewritten. On a SQL2000 database the key is
                // cast to int; every other database, and any other order, passes through
                // unchanged.
                if (orderby == "RID ASC")
                {
                    orderby = (DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000) ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (orderby == "RID DESC")
                {
                    orderby = (DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000) ? "cast(RID as int) DESC" : "RID DESC";
                }

                DataTable dataList = PRINENOR.BizComponents.Member.API.Member.GetMemberDataList(currPage, this.PageSize,
                    this.SqlCondition,
                    orderby);

                BindDataAndPager(currPage, dataList);

                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// A "PageTo" action loads the requested page and returns the repeater's rendered HTML
        /// through result. If loading fails, result already holds the error text set by
        /// LoadMainData.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                //换页时的显示
                bool result = this.LoadMainData(int.Parse(pageIndex));
                if (result)
                {
                    PRINENOR.Utils.Control control = new PRINENOR.Utils.Control();
                    this.result = control.RenderControl(this.rpMain);
                }
                else
                {
                    return;
                }
            }
            else
            {
                // customArg is split as "ids$type". Without a '$' the [1] index throws
                // IndexOutOfRangeException, and an empty ids part ends the response with an ERROR|
                // message.
                string type = customArg.Split(new char[] { '$' })[1];
                string ids = customArg.Split(new char[] { '$' })[0];
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|" + "参数[ids]的长度为0!");
                    Response.End();
                }
            }
        }

        #endregion

        #region 页面的事件


        #region 各种选项变化的事件处理

        /// <summary>
        /// Collects the filter controls into a query string and redirects to this page with
        /// issearch=1, so the GET branch of Page_Load builds the condition. Only the balance and
        /// points operator pairs are forwarded; the other amount and count filters are not.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {

            // Text equal to the tooltip placeholder counts as no keyword.
            string keyWords = (this.txtKeyWords.Text.Trim() == this.keywords_ToolTip) ? "" : this.txtKeyWords.Text.Trim();
            string fieldName = ddlSearchField.SelectedValue;

            string memberstatus = ddlMemberStatus.SelectedValue;
            string memberlevel = ddlMemberLevel.SelectedValue;
            string daterule = ddlDateRule.SelectedValue;
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();
            string accopr = ddlAccountBalanceOperator.SelectedValue;
            string accbalance = this.txtAccountBalance.Text.Trim();
            string pointopr = ddlPointOperator.SelectedValue;
            string points = this.txtPoints.Text.Trim();
            // A new search always resets the sort to RID descending.
            string orderby = "RID|DESC";

            string qs = "keywords=" + Server.UrlEncode(keyWords)
                        + "&searchfield=" + fieldName + "&status=" + memberstatus + "&level=" + memberlevel
                        + "&begindate=" + begindate + "&enddate=" + enddate
                        + "&daterule=" + daterule + "&orderby=" + orderby
                        + "&issearch=1";

            if (accopr != "" && accbalance != "" && DataValidator.IsDecimal(accbalance))
            {
                // "=" in the operator is sent as "$"; Page_Load turns it back before building the
                // clause.
                qs += "&accopr=" + accopr.Replace("=", "$") + "&accbalance=" + accbalance;
            }

            // Points must be a whole number here, although Page_Load accepts any decimal for
            // points.
            if (pointopr != "" && points != "" && DataValidator.IsInt(points))
            {
                qs += "&pointopr=" + pointopr.Replace("=", "$") + "&points=" + points;
            }
            // The page size is carried into the redirect only when the current request already has
            // one.
            if (!string.IsNullOrEmpty(this.Request.QueryString["pagesize"]))
            {
                qs += "&pagesize=" + this.Request.QueryString["pagesize"];
            }

            // Passing true ends the current response after the redirect header is set.
            Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + qs, true);
        }

        /// <summary>
        /// Each of these drop-down change handlers runs the same search-and-redirect as the button.
        /// </summary>
        protected void ddlMemberStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        protected void ddlMemberLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        #endregion

        /// <summary>
        /// Adds an empty-valued placeholder, then one item per MemberStatus value with converter
        /// text. The foreach unboxes each enum value as int, which needs the enum's underlying type
        /// to be int.
        /// </summary>
        public void LoadMemberStatusItems()
        {
            this.ddlMemberStatus.Items.Add(new ListItem("会员状态", ""));
            var varr = Enum.GetValues(typeof(MemberStatus));
            foreach (int val in varr)
            {
                ListItem li = new ListItem(MemberStatusConverter.Convert_Value_ToText(val.ToString()), val.ToString());
                this.ddlMemberStatus.Items.Add(li);
            }
        }

        /// <summary>
        /// Levels are listed by Level_Value ascending. The placeholder is inserted only after
        /// DataBind, because binding replaces the item list and would remove an earlier one.
        /// </summary>
        public void LoadMemberLevels()
        {
            PRINENOR.Modules.Membershop.Core.Business.Basic.MemberLevelDict memberLevels = new Core.Business.Basic.MemberLevelDict();
            var dt = memberLevels.GetDataList("", "Level_Value ASC");
            this.ddlMemberLevel.DataSource = dt;
            this.ddlMemberLevel.DataTextField = "Level_Name";
            this.ddlMemberLevel.DataValueField = "Level_Code";
            this.ddlMemberLevel.DataBind();
            this.ddlMemberLevel.Items.Insert(0, new ListItem("会员级别", ""));
        }

        /// <summary>
        /// Each extension column becomes a search field whose value is Col_Name. Page_Load treats
        /// it as an extension search only when that name starts with "ex_".
        /// </summary>
        public void LoadExtendColumns()
        {
            List<BizEntityExtendColumnInfo> dt = PRINENOR.BizComponents.Member.API.Member.GetExtendColumns();
            foreach (BizEntityExtendColumnInfo row in dt)
            {
                ListItem li = new ListItem(row.Col_Title, row.Col_Name);
                this.ddlSearchField.Items.Add(li);
            }
        }

        /// <summary>
        /// Always returns the empty string, whatever the argument.
        /// </summary>
        public string GetDisablePropertyValue(byte accountState)
        {
            return "";
        }

        #endregion

        /// <summary>
        /// Gives the base paging class the repeater it binds each page into.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }

        /// <summary>
        /// 添加记录
        /// </summary>
        private bool Add(out string errorInfo)
        {
            // Every return sets errorInfo. Messages starting with "01|" come from input checks,
            // and the others carry exception text.
            errorInfo = string.Empty;

            string selectedMemberIDList = "";
            string addOption = "";//添加操作选项
            string orderby = "";

            try
            {
                selectedMemberIDList = Request.Form["hfMemberIDStorage"];
                addOption = Request.Form["rbnTakeOption"];
                orderby = UnprotectFieldValue(Request.Form["hfOrderBy"]);
                // The condition saved at page load replaces SqlCondition here, so option "2" takes
                // exactly the members the list was showing.
                this.SqlCondition = UnprotectFieldValue(Request.Form["hfSQLCondition"]);

                // Option "1" needs at least one selected ID; option "2" is checked only later,
                // when the query runs.
                if (addOption == "1")
                {
                    if (string.IsNullOrEmpty(selectedMemberIDList))
                    {
                        errorInfo = "01|请选择要添加的会员!";
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //登记到短信发送临时表中
            try
            {
                int affectedCnt = 0;

                SMSSendTemp smsSend = new SMSSendTemp();
                SMSSendTempInfo toSendModel = null;
                // Rows are keyed by the session ID, so each browser session builds its own send
                // list. currDate is read once, so every row from one call has the same
                // Create_Date.
                string sessionID = Session.SessionID;
                DateTime currDate = DateTime.Now;

                string errMsg = null;

                if (addOption == "1")
                {
                    // The selected IDs arrive comma-separated; each piece is used as is, with no
                    // trimming or de-duplication.
                    string[] memberIDList = selectedMemberIDList.Split(new char[] { ',' });
                    foreach (string memberID in memberIDList)
                    {
                        toSendModel = new SMSSendTempInfo();
                        toSendModel.MemberID = memberID;
                        toSendModel.Operator_Code = this.EmployeeID;
                        toSendModel.Create_Date = currDate;
                        toSendModel.Session_ID = sessionID;
                        try
                        {
                            // A member already listed for this session is skipped without
                            // counting. Because of the short-circuit, Add is called only for new
                            // entries, so a second call with the same selection adds nothing.
                            if ((!smsSend.Exists(memberID, sessionID))
                                && smsSend.Add(toSendModel, out errMsg))
                            {
                                affectedCnt++;
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception on one member is recorded and the loop goes on. If at
                            // least one member was added, the method still returns true and the
                            // recorded text is dropped.
                            errMsg = ex.Message;
                            errorInfo = ex.Message;
                        }
                    }//end foreach
                }
                else if (addOption == "2")
                {
                    // Option "2" fetches every match in one page of size int.MaxValue, using the
                    // decoded condition and sort order.
                    DataTable dt = PRINENOR.BizComponents.Member.API.Member.GetMemberDataList(1, int.MaxValue, this.SqlCondition, orderby);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        foreach (DataRow row in dt.Rows)
                        {
                            string memberID = row["MemberID"].ToString();
                            toSendModel = new SMSSendTempInfo();
                            toSendModel.MemberID = memberID;
                            toSendModel.Operator_Code = this.EmployeeID;
                            toSendModel.Create_Date = currDate;
                            toSendModel.Session_ID = sessionID;
                            try
                            {
                                if ((!smsSend.Exists(memberID, sessionID))
                                    && smsSend.Add(toSendModel, out errMsg))
                                {
                                    affectedCnt++;
                                }
                            }
                            catch (Exception ex)
                            {
                                errMsg = ex.Message;
                                errorInfo = ex.Message;
                            }
                        }//end foreach
                    }
                    else
                    {
                        errorInfo = "01|请先查询出会员!";
                        return false;
                    }

                }
                else
                {
                    errorInfo = "01|未知的“操作选项”值：" + addOption;
                    return false;
                }

                // Failure means nothing was added. For example, if 3 IDs are posted and all 3
                // already exist for the session, affectedCnt is 0 and, with no error message, the
                // caller gets the "already in the send list" text.
                if (affectedCnt == 0)
                {
                    if (string.IsNullOrEmpty(errMsg))
                    {
                        errMsg = "要添加的会员在发送清单中已经存在！";
                    }
                    errorInfo = errMsg;
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// A null value is encoded as an empty string. MachineKeyProtection.All both encrypts and
        /// signs the UTF-8 bytes.
        /// </summary>
        private static string ProtectFieldValue(string text)
        {
            return MachineKey.Encode(Encoding.UTF8.GetBytes(text ?? string.Empty), MachineKeyProtection.All);
        }

        /// <summary>
        /// Null or empty input is returned unchanged, so a missing hidden field gives a null or
        /// empty condition rather than an error.
        /// </summary>
        private static string UnprotectFieldValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            byte[] bytes = MachineKey.Decode(value, MachineKeyProtection.All);
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// 获取所有符合条件的会员编号
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool GetAll(out string data, out string errorInfo)
        {
            errorInfo = string.Empty;
            data = string.Empty;

            try
            {
                string sqlCondition = UnprotectFieldValue(Request.Form["hfSQLCondition"]);
                string orderby = "MemberID DESC";

                DataTable dt = PRINENOR.BizComponents.Member.API.Member.GetMemberDataList(sqlCondition, orderby);
                foreach (DataRow row in dt.Rows)
                {
                    string memberID = row["MemberID"].ToString();
                    data += "," + memberID;
                }
                if (data.StartsWith(","))
                {
                    data = data.Remove(0, 1);
                }
                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "01|" + ex.Message;
                return false;
            }
        }
    }
}
