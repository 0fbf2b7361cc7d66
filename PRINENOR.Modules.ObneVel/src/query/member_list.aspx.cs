/*
 * Lists members in a paged repeater, filtered by shop, keyword field, status, level, balance,
 * points and creation date, and exports the same filtered set to Excel. Every search travels in
 * the query string. btnSearch_Click and the dropdown handlers pack the control values into
 * parameters and redirect to this same page. Page_Load, on that fresh request, turns the
 * parameters back into base.SqlCondition, base.OrderBy and the control selections. The record
 * count and total balance are computed once from that condition, while Act serves later paging and
 * delete requests against the same SqlCondition. Without issearch in the URL, the list is limited
 * to the current shop.
 */
namespace PRINENOR.Modules.ObneVel.query
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Web.UI.WebControls;
    using PRINENOR.Controls;
    using PRINENOR.FX.Core.Config;
    using PRINENOR.FX.WebBase;
    using PRINENOR.Modules.ObneVel.Core;
    using PRINENOR.Modules.ObneVel.Core.Business;
    using PRINENOR.Modules.ObneVel.Core.Business.Basic;
    using PRINENOR.Modules.ObneVel.Core.Enums;
    using Enums = PRINENOR.Modules.ObneVel.Core.Enums;
    using static PRINENOR.FX.Core.SystemInfo;
    using PRINENOR.Modules.ObneVel.WebBase;
    using PRINENOR.Utils;

    public class member_list : BasePage_EditList_Pager_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected PRINENOR.Controls.TextBox txtShop;
        /// <summary>
        /// Holds the selected shop code while txtShop shows the shop name; searches send this code,
        /// not the visible text.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField txtShop_hiddenValue;
        protected System.Web.UI.WebControls.Button btnViewAllShop;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlMemberStatus;
        protected System.Web.UI.WebControls.DropDownList ddlMemberLevel;
        protected System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.DropDownList ddlAccountBalanceOperator;
        protected PRINENOR.Controls.TextBox txtAccountBalance;
        protected System.Web.UI.WebControls.DropDownList ddlPointOperator;
        protected PRINENOR.Controls.TextBox txtPoints;
        protected System.Web.UI.WebControls.DropDownList ddlOrderBy;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected SmartDropDownList SmartDropDownList1;
        /// <summary>
        /// One Member business object is shared by load, paging, delete and export, so all of them
        /// query with the same base.SqlCondition.
        /// </summary>
        private Member memberObj = new Member();

        /// <summary>
        /// Sum of Account_Balance for the current filter. It is kept in ViewState so it is set only
        /// on the first load yet stays readable on postbacks; when nothing is stored,
        /// Convert.ToDecimal of null gives 0.
        /// </summary>
        protected decimal TotalAccountBalance
        {
            get
            {
                return Convert.ToDecimal(this.ViewState["TotalAccountBalance"]);
            }
            set
            {
                this.ViewState["TotalAccountBalance"] = value;
            }
        }

        private void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip this whole block, so SqlCondition, OrderBy, RdCnt and
            // TotalAccountBalance are rebuilt only when a redirect produces a fresh request.
            if (!base.Page.IsPostBack)
            {
                // With SoftType "1" the shop box and view-all button are locked, and the
                // query-string branch below also ignores shopCode in favour of this.ShopCode.
                if (SoftInfo.SoftType == "1")
                {
                    this.txtShop.Enabled = false;
                    this.btnViewAllShop.Enabled = false;
                }

                this.LoadMemberStatusItems();
                this.LoadMemberLevels();
                base.SaveCurrentPageIndex(hfCurrPage);

                base.IfSearch = false;
                // "1>0" is an always-true seed, so every later filter can be appended as " AND
                // ..." without checking whether it is the first one.
                base.SqlCondition = "1>0";
                base.OrderBy = "MemberID DESC";

                // A plain visit without issearch defaults the list to the logged-in shop. Every
                // URL built by btnSearch_Click carries issearch=1 and takes the else branch
                // instead.
                if (Request.QueryString["issearch"] == null)
                {
                    this.txtShop.Text = this.ShopName;
                    this.txtShop_hiddenValue.Value = this.ShopCode;
                    base.SqlCondition += " AND Shop_Code='" + this.txtShop_hiddenValue.Value + "'";
                    base.IfSearch = true;
                }
                else
                {
                    string shopCode = SoftInfo.SoftType == "1" ? this.ShopCode : SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["shopCode"]);
                    // An empty shopCode adds no shop filter, so members of every shop are listed.
                    if (!string.IsNullOrEmpty(shopCode))
                    {
                        base.SqlCondition += " AND Shop_Code='" + shopCode + "'";
                        base.IfSearch = true;
                        // The name lookup only refreshes the shop box, since the filter is already
                        // appended. A failed lookup or an empty name leaves the box as it was.
                        try
                        {
                            string shopName = new ShopDict().GetEntity(shopCode).Shop_Name;
                            if (!string.IsNullOrEmpty(shopName))
                            {
                                this.txtShop.Text = shopName;
                                this.txtShop_hiddenValue.Value = shopCode;
                            }
                        }
                        catch { }
                    }

                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // Keywords need both a value and a search field. The " AND" is appended first,
                    // and each branch below supplies the predicate that must follow it.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        base.SqlCondition += " AND";
                        this.txtKeyWords.Text = keywords;
                        string field = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // searchField values "1" to "8" select fixed column names; any other
                            // value throws, which aborts the page load.
                            if (searchField == "1") field = "CardNo";
                            else if (searchField == "2") field = "MobileNo";
                            else if (searchField == "3") field = "Member_Name";
                            else if (searchField == "4") field = "MemberID";
                            else if (searchField == "5")
                            {
                                field = "BirthDate";
                                // Birthday search compares only month and day of the keyword date
                                // with BirthDate, ignoring the year, so it finds members born on
                                // that day in any year.
                                if (DataValidator.IsDateTime(keywords))
                                {
                                    string birthday = keywords;
                                    base.SqlCondition += " (month(BirthDate) = month('" + birthday + "') and day(BirthDate) = day('" + birthday + "'))";

                                }
                                else
                                {
                                    // An invalid date still needs a predicate after the dangling "
                                    // AND", so an always-true "1=1" is appended and the birthday
                                    // filter is effectively dropped.
                                    base.SqlCondition += " 1=1";
                                }
                            }
                            else if (searchField == "6") field = "Operator_Name";
                            else if (searchField == "7") field = "Introducer_CardNo";
                            else if (searchField == "8") field = "Salesman_Name";
                            else throw new Exception("未知的searchField:" + field);
                        }
                        // The birthday case has already written its own predicate; every other
                        // field gets "field LIKE '%keywords%'".
                        if (searchField != "5")
                        {
                            base.SqlCondition += " " + field;
                            // searchType is fixed at "1", so the equality branch is never taken
                            // here and matching is always a substring LIKE.
                            string searchType = "1";
                            if (!string.IsNullOrEmpty(searchType))
                            {
                                if (searchType == "1") base.SqlCondition += " LIKE '%" + keywords + "%'";
                                else if (searchType == "2")
                                    base.SqlCondition += " ='" + keywords + "'";
                            }
                            else
                                base.SqlCondition += " LIKE '%" + keywords + "%'";
                        }
                        // FindByValue returns null for an unknown value. The resulting exception
                        // is swallowed and the list is left with no selection; the same pattern
                        // restores every dropdown below.
                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        base.IfSearch = true;
                    }
                    // A value of -1 from GetIntFromQueryString is treated as "no status filter";
                    // any other value is applied as Status='n'.
                    int status = context.GetIntFromQueryString("status");
                    if (status != -1)
                    {
                        base.SqlCondition += " AND Status='" + status.ToString() + "'";
                        base.IfSearch = true;
                        try
                        {
                            this.ddlMemberStatus.ClearSelection();
                            this.ddlMemberStatus.Items.FindByValue(status.ToString()).Selected = true;
                        }
                        catch { }
                    }
                    string level = context.GetStringFromQueryString("level");
                    level = SecurityHelper.FiltrateSqlInjectionCharacters(level);
                    if (!string.IsNullOrEmpty(level))
                    {
                        base.SqlCondition += " AND Level_Code='" + level.ToString() + "'";
                        base.IfSearch = true;
                        try
                        {
                            this.ddlMemberLevel.ClearSelection();
                            this.ddlMemberLevel.Items.FindByValue(level.ToString()).Selected = true;
                        }
                        catch { }
                    }

                    // The balance filter needs an operator and a value. The operator must match an
                    // item of ddlAccountBalanceOperator once '$' is turned back into '=', and the
                    // value must parse as a decimal in the invariant culture; otherwise the filter
                    // is skipped silently.
                    string accountBalanceOperator = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("accopr"));
                    string accountBalanceValue = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("accbalance"));
                    decimal accountBalanceNumber;
                    if (!string.IsNullOrEmpty(accountBalanceOperator) && !string.IsNullOrEmpty(accountBalanceValue)
                        && this.ddlAccountBalanceOperator.Items.FindByValue(accountBalanceOperator.Replace("$", "=")) != null
                        && decimal.TryParse(accountBalanceValue, System.Globalization.NumberStyles.Number,
                            System.Globalization.CultureInfo.InvariantCulture, out accountBalanceNumber))
                    {
                        // btnSearch_Click encoded '=' as '$' for the URL, and this reverses it.
                        // For example, ">$" with 100.5 yields " AND Account_Balance>=100.5" when
                        // ">=" is a list value. The number is written invariantly, so the SQL
                        // always uses '.' as the decimal point.
                        accountBalanceOperator = accountBalanceOperator.Replace("$", "=");
                        base.SqlCondition += " AND Account_Balance" + accountBalanceOperator
                            + accountBalanceNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        base.IfSearch = true;
                        try
                        {
                            this.ddlAccountBalanceOperator.ClearSelection();
                            this.ddlAccountBalanceOperator.Items.FindByValue(accountBalanceOperator).Selected = true;
                        }
                        catch { }
                        // The box shows the raw query-string text, not the reformatted number.
                        this.txtAccountBalance.Text = accountBalanceValue;
                    }

                    string pointOperator = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("pointopr"));
                    string pointValue = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("points"));
                    int pointNumber;
                    // Points follow the same rules as balance but must parse as an int, so a value
                    // such as 10.5 drops the points filter.
                    if (!string.IsNullOrEmpty(pointOperator) && !string.IsNullOrEmpty(pointValue)
                        && this.ddlPointOperator.Items.FindByValue(pointOperator.Replace("$", "=")) != null
                        && int.TryParse(pointValue, System.Globalization.NumberStyles.Integer,
                            System.Globalization.CultureInfo.InvariantCulture, out pointNumber))
                    {
                        pointOperator = pointOperator.Replace("$", "=");
                        base.SqlCondition += " AND Account_Points" + pointOperator
                            + pointNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        base.IfSearch = true;
                        try
                        {
                            this.ddlPointOperator.ClearSelection();
                            this.ddlPointOperator.Items.FindByValue(pointOperator).Selected = true;
                        }
                        catch { }
                        this.txtPoints.Text = pointValue;
                    }

                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is inclusive and is compared as text through Create_Date>=.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        base.SqlCondition += " AND Create_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;
                        base.IfSearch = true;
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end day is made inclusive by comparing against the start of the
                        // following day. An end date D becomes Create_Date < D+1 in yyyy-MM-dd
                        // form, which still keeps rows timed late on D.
                        DateTime date = DateTime.Parse(endDate);
                        string nextDate = date.AddDays(1).ToString("yyyy-MM-dd",
                            System.Globalization.CultureInfo.InvariantCulture);
                        base.SqlCondition += " AND Create_Date<'" + nextDate + "'";
                        this.txtEndDate.Text = endDate;
                        base.IfSearch = true;
                    }
                    // daterule only restores ddlDateRule's selection; it adds nothing to
                    // SqlCondition.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                    string orderBy = context.GetStringFromQueryString("orderby");
                    orderBy = SecurityHelper.FiltrateSqlInjectionCharacters(orderBy);
                    // Only orderby values present in ddlOrderBy are accepted. '|' separates column
                    // and direction in those values, so a value such as "MemberID|DESC" becomes
                    // "MemberID DESC".
                    if (!string.IsNullOrEmpty(orderBy) && this.ddlOrderBy.Items.FindByValue(orderBy) != null)
                    {
                        base.OrderBy = orderBy.Replace("|", " ");
                        try
                        {
                            this.ddlOrderBy.ClearSelection();
                            this.ddlOrderBy.Items.FindByValue(orderBy).Selected = true;
                        }
                        catch { }
                    }
                }
                // Count and total balance use the final condition once per fresh load. Paging
                // reuses RdCnt until a CompletePageTo or a successful delete recounts it.
                base.RdCnt = this.memberObj.GetMemberDataListCnt(base.SqlCondition);
                // This starting value is discarded, because an out argument is always assigned by
                // GetTotalAccountBalance.
                decimal accBalance = new Decimal(0, 0, 0, false, 1);
                this.memberObj.GetTotalAccountBalance(base.SqlCondition, out accBalance);
                this.TotalAccountBalance = accBalance;
            }
        }

        /// <summary>
        /// Fetches one page (currPage, base.PageSize) under the current condition and order and
        /// hands it to BindDataAndPager. Any exception becomes a message in result and a false
        /// return, so Act stops before rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                //获取数据列表
                string orderBy = base.OrderBy;
                DataTable dt = this.memberObj.GetMemberDataList(currPage, base.PageSize, base.SqlCondition, orderBy);
                //分页器数据绑定
                base.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Handles actions sent by the list. Paging renders the repeater to HTML in result, while
        /// Del and SetStatus read customArg as "ids$arg", with ids comma-separated.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // CompletePageTo recounts first, so the pager reflects rows added or removed since
                // RdCnt was last set.
                if (actName == "CompletePageTo")
                {
                    base.RdCnt = this.memberObj.GetMemberDataListCnt(base.SqlCondition);
                }

                if (!LoadMainData(Int32.Parse(pageIndex))) { return; }
                // The rendered repeater markup is the text handed back through result.
                result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
                return;
            }

            //参数
            string actArg = customArg.Split('$')[1];
            // customArg is expected as "ids$arg"; for example "12$x" gives ids "12" and actArg
            // "x".
            string ids = customArg.Split('$')[0];

            // An empty id list writes an ERROR-prefixed text and ends the response, so nothing
            // below runs.
            if (ids.Length == 0)
            {
                this.Response.Write("ERROR|参数[ids]的长度为0!");
                this.Response.End();
            }

            string[] idArray = ids.Split(',');

            switch (actName)
            {
                case "Del":
                    // Deletion is limited to one member per request; a list of two or more
                    // comma-separated ids is refused with a message.
                    if (idArray.Length > 1)
                    {
                        this.result = "每次只能选中一项进行删除！";
                        return;
                    }
                    try
                    {
                        string resultText = null;
                        if (!memberObj.Delete(ids, out resultText))
                        {
                            this.result = "删除失败：" + resultText;
                        }
                        else
                        {
                            // After a successful delete the record count is recomputed, so the
                            // pager matches the smaller set.
                            this.result = "删除成功！";
                            //重新设置总记录数。
                            base.RdCnt = this.memberObj.GetMemberDataListCnt(base.SqlCondition);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.result = "删除失败：" + ex.Message;
                    }
                    break;

                case "SetStatus":
                    // SetStatus changes nothing here; it only echoes the action, argument and ids
                    // back as "Server:..." text.
                    this.result = "Server:" + actName + ":" + actArg + ":" + ids;
                    break;
            }
        }

        /// <summary>
        /// Supplies myRepeater as the repeater the base paging page works with.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return this.myRepeater; }
        }
        /// <summary>
        /// Exports every row matching the current filter and order, without paging, as a one-table
        /// Excel download.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = base.OrderBy;
            DataTable dt = this.memberObj.GetMemberDataList(base.SqlCondition, orderBy);
            DataTable exportTable = new DataTable();
            exportTable.TableName = "会员列表";
            // This list fixes which fields are exported, their order, and the captions used as
            // headers. Every name must exist in the query result, because rows are copied by
            // column name.
            List<DataColumn> exportColumns = new List<DataColumn>()
            {
                new DataColumn{ColumnName="MemberID",Caption="会员ID"}
               ,new DataColumn{ColumnName="Member_Name",Caption="会员姓名"}
               ,new DataColumn{ColumnName="IDCardNo",Caption="身份证号"}
               ,new DataColumn{ColumnName="CardNo",Caption="会员卡号"}
               ,new DataColumn{ColumnName="MobileNo",Caption="手机号"}
               ,new DataColumn{ColumnName="Account_Balance",Caption="账户余额"}
               ,new DataColumn{ColumnName="Total_Charge_Amount",Caption="累计充值"}
               ,new DataColumn{ColumnName="Total_Withdraw_Amount",Caption="累计提现"}
               ,new DataColumn{ColumnName="Total_Consume_Amount",Caption="累计消费"}
               ,new DataColumn{ColumnName="Total_PointCardCharge_Amount",Caption="累计充次"}
               ,new DataColumn{ColumnName="Total_PointCardConsume_Amount",Caption="累计划次"}
               ,new DataColumn{ColumnName="Total_BeDonated_Amount",Caption="累计受赠"}
               ,new DataColumn{ColumnName="Total_DonatedConsume_Amount",Caption="赠品划次"}
               ,new DataColumn{ColumnName="Level_Name",Caption="会员级别"}
               ,new DataColumn{ColumnName="Account_Points",Caption="账户积分"}
               ,new DataColumn{ColumnName="Create_Date",Caption="办卡日期"}
               ,new DataColumn{ColumnName="Salesman_Name",Caption="客户经理"}
               ,new DataColumn{ColumnName="Introducer_Name",Caption="推荐人"}
               ,new DataColumn{ColumnName="Introducer_ID",Caption="推荐人ID"}
               ,new DataColumn{ColumnName="Status",Caption="会员状态"}
            };

            foreach (DataColumn dc in exportColumns)
            {
                DataColumn dataColumn = new DataColumn();
                dataColumn.ColumnName = dc.ColumnName;
                // These DataColumns were created with only a name and caption, so DataType is the
                // default string type and every exported value is stored as text.
                dataColumn.DataType = dc.DataType;
                dataColumn.Caption = dc.Caption;
                exportTable.Columns.Add(dataColumn);
            }

            foreach (DataRow dr in dt.Rows)
            {
                DataRow drow = exportTable.NewRow();

                foreach (DataColumn exportColumn in exportTable.Columns)
                {

                    // Status is copied raw first, then overwritten with its display text from
                    // MemberStatusConverter.
                    drow[exportColumn.ColumnName] = dr[exportColumn.ColumnName];
                    if (exportColumn.ColumnName == "Status")
                    {
                        drow[exportColumn.ColumnName] = Enums.MemberStatusConverter.Convert_Value_ToText(dr[exportColumn.ColumnName].ToString());
                    }
                }

                exportTable.Rows.Add(drow);
            }


            List<DataTable> dataTableList = new List<DataTable>();
            dataTableList.Add(exportTable);
            // The table name and the one-table list are passed to ExcelHelper, which produces the
            // download.
            ExcelHelper.ExportToExcel_AspNet(exportTable.TableName, dataTableList, "");
        }

        /// <summary>
        /// Does not query directly. It serialises the filter controls into a query string and
        /// redirects to this page, so Page_Load rebuilds the filter and the result URL can be
        /// reloaded as is.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string shopCode = this.txtShop_hiddenValue.Value;
            // Text equal to keywords_ToolTip is the box's hint, not a search term, so it is sent
            // as empty.
            string keywords = txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;
            string memberStatus = this.ddlMemberStatus.SelectedValue;
            string memberLevel = this.ddlMemberLevel.SelectedValue;
            string dateRule = this.ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();
            string accountBalanceOperator = this.ddlAccountBalanceOperator.SelectedValue;
            string accountBalanceValue = this.txtAccountBalance.Text.Trim();
            string pointOperator = this.ddlPointOperator.SelectedValue;
            string pointValue = this.txtPoints.Text.Trim();
            string orderBy = this.ddlOrderBy.SelectedValue;
            string url =
                "shopCode=" + shopCode
                + "&keywords=" + this.Server.UrlEncode(keywords)
                + "&searchfield=" + searchField
                + "&status=" + memberStatus
                + "&level=" + memberLevel
                + "&begindate=" + beginDate
                + "&enddate=" + endDate
                + "&daterule=" + dateRule
                + "&orderby=" + orderBy
                + "&issearch=1"
            ;
            // Balance and point filters are added only when both parts are present and the value
            // validates. '=' in the operator becomes '$', so ">=" travels as ">$" without a raw
            // '=' in the value.
            if (accountBalanceOperator != "" && accountBalanceValue != "" && DataValidator.IsDecimal(accountBalanceValue))
                url += "&accopr=" + accountBalanceOperator.Replace("=", "$") + "&accbalance=" + accountBalanceValue;
            if (pointOperator != "" && pointValue != "" && DataValidator.IsInt(pointValue))
                url += "&pointopr=" + pointOperator.Replace("=", "$") + "&points=" + pointValue;
            // A pagesize from the current URL is carried forward, so the new search keeps the same
            // page size.
            if (!string.IsNullOrEmpty(this.Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + this.Request.QueryString["pagesize"];
            }
            // endResponse true stops this request after the redirect, so the list is rebuilt only
            // on the following request.
            this.Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + url, true);
        }


        /// <summary>
        /// Changing status, level or order re-runs the full search with all current control values,
        /// not just the changed one.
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

        /// <summary>
        /// Builds the status list as an empty-valued placeholder followed by one item per
        /// MemberStatus value. Each item's text comes from MemberStatusConverter and its value is
        /// the enum number as a string; the empty placeholder means no status filter.
        /// </summary>
        public void LoadMemberStatusItems()
        {
            this.ddlMemberStatus.Items.Add(new ListItem("会员状态", ""));
            Array arlist = System.Enum.GetValues(typeof(Enums.MemberStatus));
            // Iterating as int unboxes each enum value to its underlying number, which is the form
            // the status query parameter and Status column comparison use.
            foreach (int value in arlist)
            {
                ListItem item = new ListItem(MemberStatusConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                this.ddlMemberStatus.Items.Add(item);
            }
        }

        /// <summary>
        /// The level list is ordered by Level_Value. The placeholder is inserted after DataBind,
        /// because binding replaces existing items, and its empty value adds no level filter.
        /// </summary>
        public void LoadMemberLevels()
        {
            DataTable memberLevels = new MemberLevelDict().GetDataList("", "Level_Value ASC");
            this.ddlMemberLevel.DataSource = memberLevels;
            this.ddlMemberLevel.DataTextField = "Level_Name";
            this.ddlMemberLevel.DataValueField = "Level_Code";
            this.ddlMemberLevel.DataBind();
            this.ddlMemberLevel.Items.Insert(0, new ListItem("会员级别", ""));
        }

        /// <summary>
        /// Always returns an empty string, whatever accountState is passed.
        /// </summary>
        public string GetDisablePropertyValue(byte accountState)
        {
            return "";
        }
    }
}
