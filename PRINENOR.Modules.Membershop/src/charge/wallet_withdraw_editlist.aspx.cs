/*
 * Lists the current shop's wallet withdrawal records with paging, filters, a total amount and an
 * Excel export. On the first GET, Page_Load turns the query string into a SQL WHERE fragment in
 * SqlCondition and an ORDER BY in OrderBy. With no query string it shows today's records for the
 * signed-in operator. It then counts the rows and sums the amount once. Paging goes through
 * Act("PageTo"), which calls LoadMainData with the same condition and returns the rendered
 * repeater. The search button and the dropdowns never query directly: they encode the controls
 * into a new query string and redirect, so Page_Load rebuilds the condition from scratch. The
 * export reads the same condition without paging.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Globalization;

using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Enums;


namespace PRINENOR.Modules.Membershop.charge
{
    public partial class wallet_withdraw_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Single business object that serves the count, total, paged list and full export queries
        /// on this page.
        /// </summary>
        WalletWithdraw walletWithdraw = new WalletWithdraw();
        /// <summary>
        /// 总计金额
        /// 需要保存到页面状态中；
        /// </summary>
        protected decimal TotalAmount
        {
            // Kept in ViewState because it is only computed on the first GET and must still be
            // shown after later postbacks. Convert.ToDecimal turns a missing entry (null) into 0.
            get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }

        void Page_Load(object sender, EventArgs e)
        {
            // All filter building happens only on the initial request. Postbacks such as paging or
            // export reuse whatever SqlCondition and OrderBy were set here.
            if (!Page.IsPostBack)
            {
                // Must run before any SelectedValue assignment below, otherwise the dropdown has
                // no items to select.
                LoadOperators();

                SaveCurrentPageIndex(this.hfCurrPage);
                IfSearch = false;
                // Every request starts from the shop restriction, and each later filter is
                // appended with a leading " AND ".
                this.SqlCondition = "Shop_Code='" + ShopCode + "'";
                OrderBy = "RID DESC";

                // A missing issearch flag means a plain visit rather than a redirect from
                // btnSearch_Click, so the default filter is applied.
                if (Request.QueryString["issearch"] == null)
                {
                    // Formatted with the invariant culture so the SQL literal is always yyyy-MM-dd
                    // whatever the server culture.
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Withdraw_Date>='" + txtBeginDate.Text + "' AND Operator_Code='" + EmployeeID + "'";
                    IfSearch = true;

                    // SelectedValue throws when the employee is not among the loaded operators.
                    // The empty catch then leaves the dropdown unselected instead of failing the
                    // page.
                    try
                    {
                        ddlOperators.ClearSelection();
                        ddlOperators.SelectedValue = EmployeeID;
                    }
                    catch
                    { }
                }
                else//search
                {
                    // Each query value is run through this filter and then through
                    // EscapeSqlLiteral before it is placed inside quotes.
                    string operators = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["operator"]);
                    if (!string.IsNullOrEmpty(operators))
                    {
                        this.SqlCondition += " AND Operator_Code='" + EscapeSqlLiteral(operators) + "'";
                        IfSearch = true;

                        try
                        {
                            ddlOperators.ClearSelection();
                            ddlOperators.SelectedValue = operators;
                        }
                        catch
                        { }
                    }

                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword filter needs both the keyword and the field code. Either one alone
                    // is ignored.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        // The clause is built in three pieces: " AND", then the column name, then
                        // the operator and literal. For example, field 2 with "123" gives " AND
                        // CardNo LIKE '%123%'".
                        SqlCondition += " AND";
                        txtKeyWords.Text = keywords;

                        #region Search_field
                        string fieldName = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Codes 1 to 5 map to fixed column names. Any other code throws, which
                            // aborts the page load.
                            if (searchField == "1")//会员姓名
                            {
                                fieldName = "Member_Name";
                            }
                            else if (searchField == "2")//会员卡号
                            {
                                fieldName = "CardNo";
                            }
                            else if (searchField == "3")//操作员
                            {
                                fieldName = "Operator_Name";
                            }
                            else if (searchField == "4")//交易流水号
                            {
                                fieldName = "BizNo";
                            }
                            else if (searchField == "5")//支付方式
                            {
                                fieldName = "PayType_Name";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + fieldName);
                            }
                        }
                        SqlCondition += " " + fieldName;
                        #endregion

                        #region Search_type
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // Search type 1 matches anywhere in the column and 2 needs an exact value.
                        // When the parameter is absent, matching falls back to contains.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")//模糊
                            {
                                SqlCondition += " LIKE '%" + EscapeSqlLiteral(keywords) + "%'";
                            }
                            else if (searchType == "2")//精确
                            {
                                SqlCondition += " ='" + EscapeSqlLiteral(keywords) + "'";
                            }
                        }
                        else
                        {
                            //未指定时按模糊检索
                            SqlCondition += " LIKE '%" + EscapeSqlLiteral(keywords) + "%'";
                        }
                        #endregion

                        try
                        {
                            ddlSearchField.ClearSelection();
                            // FindByValue returns null for an unknown value. The resulting
                            // exception is swallowed, so the field dropdown simply stays
                            // unselected.
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch
                        { }

                        IfSearch = true;
                    }

                    string begindate = Request.QueryString["begindate"];
                    // The date is only used if DataValidator.IsDateTime accepts it. The accepted
                    // text is inserted into the SQL as given.
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        SqlCondition += " AND Withdraw_Date>='" + begindate + "'";
                        txtBeginDate.Text = begindate;
                        IfSearch = true;
                    }

                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        DateTime endDateTime = DateTime.Parse(enddate);
                        // The end date becomes an exclusive bound at the start of the next day. An
                        // end date of day D gives Withdraw_Date < D+1, so records at any time on D
                        // are included.
                        string endDate_String = endDateTime.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);//将结束日期增加一天
                        SqlCondition += " AND Withdraw_Date<'" + endDate_String + "'";
                        txtEndDate.Text = enddate;
                        IfSearch = true;
                    }

                    // The date rule only restores the dropdown selection. It adds nothing to
                    // SqlCondition.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch
                        { }
                    }
                    //*****************************操作员日结状态*************************************************

                    string daySettleAccountFlag = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountflag"]);

                    string daySettleAccountID = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountid"]);

                    // An empty flag means all settlement states, so no clause is added.
                    if (!string.IsNullOrEmpty(daySettleAccountFlag))//操作员日结状态非全部
                    {
                        SqlCondition += " AND Settle_Account_Flag='" + EscapeSqlLiteral(daySettleAccountFlag) + "'";
                        IfSearch = true;

                        int daySettleAccountIDValue;
                        // The settlement ID is applied only when the flag equals the numeric
                        // SettleAccounted value and the ID parses as an int. It is emitted
                        // unquoted as invariant digits.
                        if (!string.IsNullOrEmpty(daySettleAccountID) && daySettleAccountFlag == ((int)OperatorSettleAccountFlag.SettleAccounted).ToString("d")
                            && int.TryParse(daySettleAccountID, out daySettleAccountIDValue))
                        {
                            SqlCondition += " AND Settle_Account_ID=" + daySettleAccountIDValue.ToString(CultureInfo.InvariantCulture);
                            txtDayAccountID.Text = daySettleAccountID;
                        }

                        try
                        {
                            ddlDayAccountFlag.ClearSelection();
                            ddlDayAccountFlag.Items.FindByValue(daySettleAccountFlag).Selected = true;
                        }
                        catch
                        {
                        }
                    }

                    //*****************************操作员日结状态*************************************************

                    //----------------------------排序
                    string orderby = context.GetStringFromQueryString("orderby");
                    orderby = SecurityHelper.FiltrateSqlInjectionCharacters(orderby);
                    // An ordering is accepted only if it matches one of the dropdown's values. Its
                    // "|" is then turned into a space, so a value like Field|DESC becomes "Field
                    // DESC".
                    if (!string.IsNullOrEmpty(orderby) && ddlOrderBy.Items.FindByValue(orderby) != null)
                    {
                        OrderBy = orderby.Replace("|", " ");

                        try
                        {
                            ddlOrderBy.ClearSelection();
                            ddlOrderBy.Items.FindByValue(orderby).Selected = true;
                        }
                        catch
                        { }
                    }
                    //--------------------------------------
                }

                //获取总记录数
                RdCnt = walletWithdraw.GetDataListCnt(SqlCondition);

                //总金额
                decimal totalAmount = 0.0M;
                walletWithdraw.GetTotalAmount(SqlCondition, out totalAmount);
                TotalAmount = totalAmount;
            }
        }

        /// <summary>
        /// 加载交易列表
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = OrderBy;
                // Only the two RID orderings are rewritten. On SQL2000 they sort by RID cast to
                // int, and every other ordering is passed through unchanged.
                if (orderBy == "RID ASC")
                {
                    orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (orderBy == "RID DESC")
                {
                    orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }

                // Fetches only the requested page, using PageSize from the base page.
                DataTable table = walletWithdraw.GetDataList(currPage, PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, table);
            }
            catch (Exception ee)
            {
                // The error text goes into result and false is returned, so Act returns without
                // rendering the repeater.
                result = "绑定数据时发生异常：" + ee.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// "PageTo" loads and renders one page. Any other action expects customArg in the form
        /// ids$op, where ids is a comma-separated list. A customArg without '$' makes args[1]
        /// throw.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                // int.Parse throws if pageIndex is not numeric.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                PRINENOR.Utils.Control ctrl = new PRINENOR.Utils.Control();
                // The repeater's rendered HTML is returned to the caller through result.
                result = ctrl.RenderControl(rpMain);

                return;
            }

            //customArg----参数格式为：ids$op. 参数格式完全相同；
            string[] args = customArg.Split('$');
            string ids = args[0];
            string op = args[1];

            if (ids.Length == 0)
            {
                // An empty id list writes an ERROR response and ends the request.
                Response.Write("ERROR" + "|参数[ids]的长度为0!");
                Response.End();
            }
            string[] arrID = ids.Split(',');
        }

        /// <summary>
        /// 批量导出至Excel
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // Exports every row matching the current condition, with no paging and without the
            // SQL2000 cast rewrite used in LoadMainData.
            string orderBy = OrderBy;
            //--------------获取所有数据
            DataTable dt_Data = walletWithdraw.GetDataList(SqlCondition, orderBy);
            DataTable dt = new DataTable();
            dt.TableName = "提现记录";

            // Sets the sheet's column order and captions. DataType is left at the DataColumn
            // default (string), so copied values are stored as text.
            List<DataColumn> list_Cols = new List<DataColumn>(new DataColumn[] {
                        new DataColumn(){ ColumnName="Withdraw_Date",Caption="提现时间"},
                        new DataColumn(){ ColumnName="BizNo", Caption="交易流水号" },
                        new DataColumn(){ ColumnName="CardNo", Caption="会员卡号" },
                        new DataColumn(){ ColumnName="Member_Name",Caption="会员姓名"},
                        new DataColumn(){ ColumnName="Withdraw_Amount",Caption="提现金额"},
                        new DataColumn(){ ColumnName="PayType_Name",Caption="支付方式"}, 
                        new DataColumn(){ ColumnName="Member_Account_Type",Caption="收款账户类型"},
                        new DataColumn(){ ColumnName="Member_Account_No",Caption="会员收款账户"},
                        new DataColumn(){ ColumnName="Member_Account_Name", Caption = "账户名" },
                        new DataColumn(){ ColumnName="Member_Bank_Name",Caption="开户行"},
                        new DataColumn(){ ColumnName="Remark",Caption="备注"},
                        new DataColumn(){ ColumnName="Operator_Name",Caption="操作员"}
                    });
            foreach (DataColumn column_Temp in list_Cols)
            {
                DataColumn column_New = new DataColumn();
                column_New.ColumnName = column_Temp.ColumnName;
                column_New.DataType = column_Temp.DataType;
                column_New.Caption = column_Temp.Caption;

                dt.Columns.Add(column_New);
            }

            foreach (DataRow objRow in dt_Data.Rows)
            {
                DataRow dr = dt.NewRow();
                //逐一赋值
                foreach (DataColumn column in dt.Columns)
                {
                    // Each source row must contain every listed column, or the indexer throws and
                    // the export fails.
                    dr[column.ColumnName] = objRow[column.ColumnName];

                    if (column.ColumnName == "Member_Account_Type")
                    {
                        // The stored account type code is replaced with its display text from the
                        // converter.
                        dr[column.ColumnName] = PRINENOR.Modules.Membershop.Core.Enums.Withdraw.AccountTypeConverter.Convert_Value_ToText(objRow[column.ColumnName].ToString(), false);
                    }
                }
                dt.Rows.Add(dr);
            }

            List<DataTable> list_DataTable = new List<DataTable>();
            list_DataTable.Add(dt);
            // The single table is passed to ExcelHelper together with its TableName.
            ExcelHelper.ExportToExcel_AspNet(dt.TableName, list_DataTable, "");
        }

        /// <summary>
        /// 检索
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string operators = ddlOperators.SelectedValue;

            // Text equal to the placeholder tooltip counts as no keyword.
            string keyWords = (txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim());
            string searchField = ddlSearchField.SelectedValue;
            // The search type is always 1 (contains) from this button.
            string searchType = "1";
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            #region 日结状态与ID
            string daySettleAccountFlag = ddlDayAccountFlag.SelectedValue;//操作员日结状态
            string daySettleAccountID = (txtDayAccountID.Text.Trim() == dayAccountID_ToolTip ? "" : txtDayAccountID.Text.Trim());//操作员日结ID
            #endregion

            string orderBy = ddlOrderBy.SelectedValue;

            string ifSearchFormat = "operator={0}&keywords={1}&searchfield={2}&seachtype={3}&begindate={4}&enddate={5}&daterule={6}&orderby={7}&dayaccountflag={8}&dayaccountid={9}&issearch=1";
            // Only the keywords are URL-encoded. The other values come from dropdowns and date
            // boxes and are inserted as they are.
            string ifSearch = string.Format(ifSearchFormat, operators, Server.UrlEncode(keyWords), searchField, searchType, beginDate, endDate, dateRule, orderBy, daySettleAccountFlag, daySettleAccountID);

            // Carries a page size from the current URL over to the new one.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                ifSearch += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Redirecting with endResponse true stops this request. The next GET rebuilds the
            // filter in Page_Load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + ifSearch, true);
        }

        /// <summary>
        /// Changing the ordering reruns the search, which redirects with the new orderby.
        /// </summary>
        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// Changing the operator reruns the search immediately.
        /// </summary>
        protected void ddlOperators_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 加载操作员
        /// </summary>
        private void LoadOperators()
        {
            Operator operatorBus = new Operator();
            // Lists the shop's employees ordered by code. Each item shows the name and carries the
            // code that Operator_Code is compared against.
            DataTable dt = operatorBus.GetOperators("Shop_Code='" + ShopCode + "'", "Employee_Code ASC");
            ddlOperators.DataSource = dt;
            ddlOperators.DataTextField = "Employee_Name";
            ddlOperators.DataValueField = "Employee_Code";
            ddlOperators.DataBind();
            // The blank-valued first item means all operators, so the operator query value is
            // empty and no operator filter is applied.
            ddlOperators.Items.Insert(0, new ListItem("操作员", ""));
        }
        /// <summary>
        /// Gives the base page the repeater that it binds and pages.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return rpMain;
            }
        }

        /// <summary>
        /// Doubles every single quote so a value stays inside its SQL string literal, for example
        /// O'Neil becomes O''Neil. Null is returned unchanged.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
