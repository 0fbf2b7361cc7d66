/*
 * Drives a paged member list page. On the first request, Page_Load turns query-string parameters
 * into the SQL text kept in SqlCondition and OrderBy. If no search was made, it falls back to
 * members created in the last year. It then stores the row count and the account-balance total.
 * btnSearch_Click and the dropdown handlers never query anything themselves: they encode the form
 * into a query string and redirect to this page, so every search goes through Page_Load again.
 * Later paging calls reach Act, which reloads a page with the stored condition. The Excel export
 * reruns that condition without paging.
 */
#region
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;

#endregion

namespace PRINENOR.Modules.ObneVel.member {
    public class member_editlist : BasePage_EditList_Pager_NoFresh {
        /// <summary>
        /// Kept in ViewState so the total outlives postbacks; before it is first set,
        /// Convert.ToDecimal(null) makes it read as 0.
        /// </summary>
        protected decimal TotalAccountBalance {
            get { return Convert.ToDecimal(ViewState["TotalAccountBalance"]); }
            set { ViewState["TotalAccountBalance"] = value; }
        }

        /// <summary>
        /// All filter parsing sits inside the !IsPostBack branch, so SqlCondition and OrderBy are
        /// built once per GET and then reused by Act and the export.
        /// </summary>
        private void Page_Load(object sender, EventArgs e) {
            if (!Page.IsPostBack) {
                LoadMemberStatusItems();
                LoadMemberLevels();

                //保存当前页码到@HiddenField，以供刷新时还原回原页码
                SaveCurrentPageIndex(hfCurrPage);
                // IfSearch starts false and becomes true as soon as any filter clause or default
                // date is added.
                IfSearch = false;

                // A condition that is always true, so every later clause can simply start with "
                // AND".
                SqlCondition = "1>0";
                OrderBy = "MemberID DESC";


                //首次打开页面时如果没有传递任何搜索条件，则默认搜索最近一年发展的会员
                if (Request.QueryString["issearch"] == null) {
                    // The default lower bound is today minus one year, written yyyy-MM-dd with the
                    // invariant culture. For that date the condition becomes 1>0 AND
                    // Create_Date>='<that date>', and the text box shows the same date.
                    txtBeginDate.Text = DateTime.Now.AddYears(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition += " AND Create_Date>='" + txtBeginDate.Text + "'";

                    IfSearch = true;
                }
                else {
                    //获得搜索参数
                    string keywords = Request.QueryString["keywords"];
                    if (!string.IsNullOrEmpty(keywords)) {
                        // Hyphens are kept as '|' during the filter call and put back after it, so
                        // the filter's handling of '-' does not touch them. A '|' typed by the
                        // user also comes back as '-'.
                        keywords = keywords.Replace("-", "|");
                        keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);
                        keywords = keywords.Replace("|", "-");
                    }
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword clause needs both a keyword and a field. " AND" is appended here,
                    // and the branches below must each finish the expression.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField)) {
                        SqlCondition += @" AND";
                        txtKeyWords.Text = keywords;

                        // Maps the numeric searchField from the dropdown to a column name. Any
                        // value outside 1 to 9 throws.
                        string searchCondition = "";
                        if (!string.IsNullOrEmpty(searchField)) {
                            if (searchField == "1") {
                                searchCondition = "CardNo";
                            }
                            else if (searchField == "2") {
                                searchCondition = "MobileNo";
                            }
                            else if (searchField == "3") {
                                searchCondition = "Member_Name";
                            }
                            else if (searchField == "4") {
                                searchCondition = "MemberID";
                            }
                            else if (searchField == "5") {
                                searchCondition = "BirthDate";

                                // A birthday search compares only month and day, so any year in
                                // the keyword matches members born on that day in any year.
                                if (DataValidator.IsDateTime(keywords)) {
                                    string dateString = DateTime.Parse(keywords).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                                    SqlCondition += " (month(BirthDate) = month('" + dateString + "') and day(BirthDate) = day('" +
                                                    dateString + "'))";
                                }
                                else {
                                    // An unparsable birthday keyword still has to close the
                                    // dangling " AND", so it adds a clause that is always true.
                                    SqlCondition += " 1=1";
                                }
                            }
                            else if (searchField == "6") {
                                searchCondition = "Operator_Name";
                            }
                            else if (searchField == "7") {
                                searchCondition = "Introducer_ID";
                            }
                            else if (searchField == "8") {
                                searchCondition = "Salesman_Name";
                            }
                            else if (searchField == "9") {
                                searchCondition = "Shop_Name";
                            }
                            else {
                                // An unknown field number is not ignored: the exception ends the
                                // first page load.
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }

                        // Field 5 has already written its whole clause. Every other field appends
                        // the column name and a match expression here.
                        if (searchField != "5") {
                            SqlCondition = SqlCondition + " " + searchCondition;
                            //默认使用 LIKE '%%' 匹配
                            string condition = "1";
                            if (!string.IsNullOrEmpty(condition)) {
                                if (condition == "1") {
                                    SqlCondition += " LIKE '%" + keywords.Replace("'", "''") + "%'";
                                }
                                else if (condition == "2") {
                                    SqlCondition += " ='" + keywords.Replace("'", "''") + "'";
                                }
                            }
                            else {
                                SqlCondition += " LIKE '%" + keywords.Replace("'", "''") + "%'";
                            }
                        }

                        // FindByValue returns null when no item has that value, and setting
                        // Selected on null throws. The empty catch leaves the dropdown unselected
                        // in that case. The same pattern restores the other dropdowns below.
                        try {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch {
                        }

                        IfSearch = true;
                    }

                    //会员状态
                    int memStatus = context.GetIntFromQueryString("status");
                    if (memStatus != -1) {
                        // The status number is written as a quoted literal, for example " AND
                        // Status='1'".
                        SqlCondition += @" AND Status='" + memStatus + "'";
                        IfSearch = true;

                        try {
                            ddlMemberStatus.ClearSelection();
                            ddlMemberStatus.Items.FindByValue(memStatus.ToString()).Selected = true;
                        }
                        catch {
                        }
                    }

                    string memLevel = context.GetStringFromQueryString("level");
                    memLevel = SecurityHelper.FiltrateSqlInjectionCharacters(memLevel);
                    if (!string.IsNullOrEmpty(memLevel)) {
                        // The level code goes into the SQL with its quotes doubled. When it
                        // matches an item, the level dropdown is restored to it.
                        SqlCondition += @" AND Level_Code='" + memLevel.Replace("'", "''") + "'";
                        IfSearch = true;

                        try {
                            ddlMemberLevel.ClearSelection();
                            ddlMemberLevel.Items.FindByValue(memLevel.ToString()).Selected = true;
                        }
                        catch {
                        }
                    }

                    //账户余额条件
                    string accOpr = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("accopr"));
                    string strAccBalance = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("accbalance"));
                    if (!string.IsNullOrEmpty(accOpr) && !string.IsNullOrEmpty(strAccBalance) && DataValidator.IsDecimal(strAccBalance)
                        && ddlAccountBalanceOperator.Items.FindByValue(accOpr.Replace("$", "=")) != null) {
                        accOpr = accOpr.Replace("$", "=");

                        SqlCondition += " AND Account_Balance" + accOpr + strAccBalance;
                        IfSearch = true;

                        try {
                            ddlAccountBalanceOperator.ClearSelection();
                            ddlAccountBalanceOperator.Items.FindByValue(accOpr).Selected = true;
                        }
                        catch {
                        }
                        txtAccountBalance.Text = strAccBalance;
                    }
                    //积分条件
                    string pointOpr = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("pointopr"));
                    // This follows the account-balance rule, but the value must pass IsInt. For
                    // example, pointopr "<$" with points "50" appends " AND Account_Points<=50".
                    string strPoints = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("points"));
                    if (!string.IsNullOrEmpty(pointOpr) && !string.IsNullOrEmpty(strPoints) && DataValidator.IsInt(strPoints)
                        && ddlPointOperator.Items.FindByValue(pointOpr.Replace("$", "=")) != null) {
                        pointOpr = pointOpr.Replace("$", "=");
                        SqlCondition += " AND Account_Points" + pointOpr + strPoints;
                        IfSearch = true;

                        try {
                            ddlPointOperator.ClearSelection();
                            ddlPointOperator.Items.FindByValue(pointOpr).Selected = true;
                        }
                        catch {
                        }
                        txtPoints.Text = strPoints;
                    }

                    //办卡日期
                    string sBeginDate = Request.QueryString["begindate"];
                    // The begin date keeps its time of day: it is written with HH:mm:ss and
                    // compared with >=.
                    if (!string.IsNullOrEmpty(sBeginDate) && DataValidator.IsDateTime(sBeginDate)) {
                        DateTime dBeginDate = DateTime.Parse(sBeginDate);
                        string beginDateString = dBeginDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Create_Date>='" + beginDateString + "'";
                        txtBeginDate.Text = sBeginDate;
                        IfSearch = true;
                    }
                    string sEndDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(sEndDate) && DataValidator.IsDateTime(sEndDate)) {
                        DateTime dEndDate = DateTime.Parse(sEndDate);
                        // The end date is turned into an exclusive bound on the next day. An end
                        // date D gives Create_Date<'D+1', so every record created during day D is
                        // included.
                        string nextDateString = dEndDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Create_Date<'" + nextDateString + "'";
                        txtEndDate.Text = sEndDate;
                        IfSearch = true;
                    }
                    // daterule only restores the dropdown choice. It adds nothing to SqlCondition.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule)) {
                        try {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch {
                        }
                    }

                    //排序方式
                    string sOrderBy = context.GetStringFromQueryString("orderby");
                    sOrderBy = SecurityHelper.FiltrateSqlInjectionCharacters(sOrderBy);
                    // Only an orderby value that exists in ddlOrderBy is used. Its '|' becomes a
                    // space, so a value such as "MemberID|DESC" becomes the ORDER BY text
                    // "MemberID DESC".
                    if (!string.IsNullOrEmpty(sOrderBy) && ddlOrderBy.Items.FindByValue(sOrderBy) != null) {
                        OrderBy = sOrderBy.Replace("|", " ");
                        try {
                            ddlOrderBy.ClearSelection();
                            ddlOrderBy.Items.FindByValue(sOrderBy).Selected = true;
                        }
                        catch {
                        }
                    }
                }


                // The count and the balance total use the finished SqlCondition with no page
                // number. This runs for both the default and the query-string searches.
                RdCnt = memberObj.GetMemberDataListCnt(SqlCondition);

                decimal totalAccountBalanceForcurrPage = 0.0M;
                memberObj.GetTotalAccountBalance(SqlCondition, out totalAccountBalanceForcurrPage);
                TotalAccountBalance = totalAccountBalanceForcurrPage;
            }
        }

        /// <summary>
        ///     载入主数据
        /// </summary>
        private bool LoadMainData(int currPage) {
            // Loads one page of rows with the stored condition and order, then binds both the
            // repeater and the pager. On any exception it puts the message into result and returns
            // false, so Act returns with that text as its output.
            try {
                string orderBy = OrderBy;
                DataTable table = memberObj.GetMemberDataList(currPage, PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, table);
                return true;
            }
            catch (Exception err) {
                result = "绑定数据时发生异常：" + err.Message;
                return false;
            }
        }

        /// <summary>
        /// PageTo and CompletePageTo reply with the rendered repeater HTML in result.
        /// CompletePageTo first recounts RdCnt, so the pager reflects rows added or removed since
        /// the first load.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex) {
            ////跳转到指定页码
            if (actName == "PageTo" || actName == "CompletePageTo") {
                if (actName == "CompletePageTo") {
                    RdCnt = memberObj.GetMemberDataListCnt(SqlCondition);
                }

                if (!LoadMainData(int.Parse(pageIndex))) {
                    return;
                }
                // The repeater is rendered to a string after LoadMainData has bound the requested
                // page.
                result = new Control().RenderControl(myRepeater);
                return;
            }

            // customArg is expected to be "ids$id". Without a '$', Split returns one element and
            // index 1 throws.
            string id = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0) {
                Response.Write("ERROR|参数[ids]的长度为0!");
                // An empty ids part ends the response with an "ERROR|" text, so the actions below
                // are not reached.
                Response.End();
            }

            ////删除数据
            if (actName == "Del") {
                // Member deletion is refused by throwing instead of deleting.
                throw new Exception("会员不允许删除！");
            }
            else if (actName == "SetStatus") {
                // SetStatus only echoes its arguments. For example, ids "3,5" and id "2" give
                // "Server:SetStatus:2:3,5".
                result = "Server:" + actName + ":" + id + ":" + ids;
            }
        }

        /// <summary>
        /// Exports every row matching the stored SqlCondition and OrderBy in one sheet. No page
        /// size is applied, unlike LoadMainData.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e) {
            string strOrderBy = OrderBy;

            DataTable originalTable = memberObj.GetMemberDataList(SqlCondition, strOrderBy);

            DataTable table = new DataTable();
            table.TableName = "会员列表";

            // Only these columns are exported, in this order, with the captions as headers. Each
            // name must exist in the data table returned by GetMemberDataList, or the row copy
            // below throws.
            List<DataColumn> columns = new List<DataColumn> {
                new DataColumn {ColumnName = "MemberID", Caption = "会员ID"},
                new DataColumn {ColumnName = "Member_Name", Caption = "会员姓名"},

                new DataColumn {ColumnName = "IDCardNo", Caption = "身份证号"},
                new DataColumn {ColumnName = "CardNo", Caption = "会员卡号"},
                new DataColumn {ColumnName = "MobileNo", Caption = "手机号"},
                new DataColumn {ColumnName = "Account_Balance", Caption = "账户余额"},
                new DataColumn {ColumnName = "Total_Charge_Amount", Caption = "累计充值"},
                new DataColumn {ColumnName = "Total_Withdraw_Amount", Caption = "累计提现"},
                new DataColumn {ColumnName = "Total_Consume_Amount", Caption = "累计消费"},
                new DataColumn {ColumnName = "Total_PointCardCharge_Amount", Caption = "累计充次"},
                new DataColumn {ColumnName = "Total_PointCardConsume_Amount", Caption = "累计划次"},
                new DataColumn {ColumnName = "Total_BeDonated_Amount", Caption = "累计受赠"},
                new DataColumn {ColumnName = "Total_DonatedConsume_Amount", Caption = "赠品划次"},
                new DataColumn {ColumnName = "Level_Name", Caption = "会员级别"},
                new DataColumn {ColumnName = "Account_Points", Caption = "账户积分"},
                new DataColumn {ColumnName = "Create_Date", Caption = "办卡日期"},
                new DataColumn {ColumnName = "Salesman_Name", Caption = "客户经理"},
                new DataColumn {ColumnName = "Introducer_Name", Caption = "推荐人"},
                new DataColumn {ColumnName = "Introducer_ID", Caption = "推荐人ID"},
                new DataColumn {ColumnName = "Status", Caption = "会员状态"}
            };

            foreach (DataColumn column in columns) {
                DataColumn myColumn = new DataColumn();
                myColumn.ColumnName = column.ColumnName;
                // A DataColumn created this way has DataType string, so the copied column is a
                // string column and every value is stored as text.
                myColumn.DataType = column.DataType;
                myColumn.Caption = column.Caption;

                table.Columns.Add(myColumn);
            }

            //行只取column中列出的列
            foreach (DataRow row in originalTable.Rows) {
                DataRow newRow = table.NewRow();

                foreach (DataColumn column in table.Columns) {
                    newRow[column.ColumnName] = row[column.ColumnName];

                    // The raw status value is replaced by its display text from
                    // MemberStatusConverter after the plain copy.
                    if (column.ColumnName == "Status") {
                        newRow[column.ColumnName] =
                            MemberStatusConverter.Convert_Value_ToText(row[column.ColumnName].ToString());
                    }
                }

                table.Rows.Add(newRow);
            }
            List<DataTable> tableList = new List<DataTable>();
            tableList.Add(table);
            //导出
            ExcelHelper.ExportToExcel_AspNet(table.TableName, tableList, "");
        }

        /// <summary>
        /// Builds the search URL from the current form values and redirects to this page with it.
        /// Page_Load then rebuilds the whole SQL condition from that URL.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e) {
            // Keyword text equal to the tooltip placeholder is treated as no keyword.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string memStatus = ddlMemberStatus.SelectedValue;
            string memLevel = ddlMemberLevel.SelectedValue;
            string daterule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            string accountBalanceOperator = ddlAccountBalanceOperator.SelectedValue;
            string accountBalance = txtAccountBalance.Text.Trim();
            string pointOperator = ddlPointOperator.SelectedValue;
            string points = txtPoints.Text.Trim();
            string orderby = ddlOrderBy.SelectedValue;

            // Only the keywords are URL-encoded. issearch=1 always makes Page_Load take the
            // query-string branch instead of the default one-year search.
            string strQs = "keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField
                           + "&status=" + memStatus + "&level=" + memLevel
                           + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + daterule + "&orderby=" + orderby
                           + "&issearch=1";
            // The balance and points pairs are added only when both parts are present and the
            // number parses. '=' is encoded as '$', so ">=" travels as ">$" and Page_Load reverses
            // it.
            if (accountBalanceOperator != "" && accountBalance != "" && DataValidator.IsDecimal(accountBalance)) {
                strQs += "&accopr=" + accountBalanceOperator.Replace("=", "$") + "&accbalance=" + accountBalance;
            }
            if (pointOperator != "" && points != "" && DataValidator.IsInt(points)) {
                strQs += "&pointopr=" + pointOperator.Replace("=", "$") + "&points=" + points;
            }

            // An existing pagesize parameter is carried over so a new search keeps the chosen page
            // size.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"])) {
                strQs += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // With endResponse true, the current request stops here and the new GET request
            // performs the search.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + strQs, true);
        }

        /// <summary>
        /// Changing the status, level or order dropdown runs the same redirect as the search
        /// button, so every other form value is included.
        /// </summary>
        protected void ddlMemberStatus_SelectedIndexChanged(object sender, EventArgs e) {
            btnSearch_Click(sender, e);
        }

        protected void ddlMemberLevel_SelectedIndexChanged(object sender, EventArgs e) {
            btnSearch_Click(sender, e);
        }

        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e) {
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// The first item has an empty value and means no status filter. Each enum value is then
        /// added, with its numeric string as the item value, which is the form Page_Load reads back
        /// from "status".
        /// </summary>
        public void LoadMemberStatusItems() {
            ddlMemberStatus.Items.Add(new ListItem("会员状态", ""));

            var values = Enum.GetValues(typeof (MemberStatus));
            foreach (int value in values) {
                ListItem item = new ListItem(MemberStatusConverter.Convert_Value_ToText(value.ToString())
                               , value.ToString());
                ddlMemberStatus.Items.Add(item);
            }
        }

        public void LoadMemberLevels() {
            MemberLevelDict levelDict = new MemberLevelDict();

            // Levels are listed in Level_Value order, with Level_Code as the value that Page_Load
            // puts into the Level_Code clause.
            DataTable dataTable = levelDict.GetDataList("", "Level_Value ASC");
            ddlMemberLevel.DataSource = dataTable;
            ddlMemberLevel.DataTextField = "Level_Name";
            ddlMemberLevel.DataValueField = "Level_Code";
            ddlMemberLevel.DataBind();
            // The placeholder is inserted after DataBind because binding replaces the list's
            // existing items.
            ddlMemberLevel.Items.Insert(0, new ListItem("会员级别", ""));
        }

        public string GetDisablePropertyValue(byte accountState) {
            return "";
        }

        /// <summary>
        /// Exposes myRepeater to the base page as its main data repeater.
        /// </summary>
        protected override Repeater RpMainData {
            get { return myRepeater; }
        }

        /// <summary>
        /// A single business object is shared by the first load, paging calls and export, so all of
        /// them use the same data source.
        /// </summary>
        private readonly Core.Business.Member memberObj = new Core.Business.Member();

        #region Automatically generated fields. To modify, move generated code to the code-behind file.

        /// <summary>
        ///     Form1 control.
        /// </summary>
        /// <remarks>
        ///     Auto-generated field. To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        /// <summary>
        ///     ScriptManager1 control.
        /// </summary>
        /// <remarks>
        ///     Auto-generated field. To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        /// <summary>
        ///     lbnExportToExcel control.
        /// </summary>
        /// <remarks>
        ///     Auto-generated field. To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.LinkButton lbnExportToExcel;

        /// <summary>
        ///     UpdatePanel1 control.
        /// </summary>
        /// <remarks>
        ///     Auto-generated field. To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        /// <summary>
        ///     ddlMemberStatus control.
        /// </summary>
        /// <remarks>
        ///     Auto-generated field. To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlMemberStatus;

        /// <summary>
        ///     ddlMemberLevel control.
        /// </summary>
        /// <remarks>
        ///     Auto-generated field. To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlMemberLevel;

        /// <summary>
        ///     ddlSearchField control.
        /// </summary>
        /// <remarks>
        ///     Auto-generated field. To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchField;

        /// <summary>
        ///     txtKeyWords control.
        /// </summary>
        /// <remarks>
        ///     Auto-generated field. To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox txtKeyWords;

        /// <summary>
        ///     ddlDateRule control.
        /// </summary>
        /// <remarks>
        ///     Auto-generated field. To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlDateRule;

        /// <summary>
        ///     txtBeginDate control.
        /// </summary>
        /// <remarks>
        ///     Auto-generated field. To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::PRINENOR.Controls.TextBox txtBeginDate;

        /// <summary>
        ///     txtEndDate control.
        /// </summary>
        /// <remarks>
        ///     Auto-generated field. To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::PRINENOR.Controls.TextBox txtEndDate;

        /// <summary>
        ///     ddlAccountBalanceOperator control.
        /// </summary>
        /// <remarks>
        ///     Auto-generated field. To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlAccountBalanceOperator;

        /// <summary>
        ///     txtAccountBalance control.
        /// </summary>
        /// <remarks>
        ///     Auto-generated field. To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::PRINENOR.Controls.TextBox txtAccountBalance;

        /// <summary>
        ///     ddlPointOperator control.
        /// </summary>
        /// <remarks>
        ///     Auto-generated field. To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlPointOperator;

        /// <summary>
        ///     txtPoints control.
        /// </summary>
        /// <remarks>
        ///     Auto-generated field. To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::PRINENOR.Controls.TextBox txtPoints;

        /// <summary>
        ///     ddlOrderBy control.
        /// </summary>
        /// <remarks>
        ///     Auto-generated field. To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlOrderBy;

        /// <summary>
        ///     btnSearch control.
        /// </summary>
        /// <remarks>
        ///     Auto-generated field. To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Button btnSearch;

        /// <summary>
        ///     myRepeater control.
        /// </summary>
        /// <remarks>
        ///     Auto-generated field. To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Repeater myRepeater;

        /// <summary>
        ///     hfCurrPage control.
        /// </summary>
        /// <remarks>
        ///     Auto-generated field. To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;

        #endregion
    }
}
