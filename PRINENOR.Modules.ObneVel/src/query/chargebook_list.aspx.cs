/*
 * Lists charge records as a paged, filterable page. On the first request, Page_Load turns the
 * query string (or, when issearch is absent, a default of the user's shop and today onward) into a
 * SQL WHERE fragment in SqlCondition and a sort in OrderBy. It then stores the row count and
 * summed amounts. Paging postbacks arrive through Act, which calls LoadMainData with the saved
 * condition and order and returns the repeater's rendered HTML. Searching never filters in place:
 * btnSearch_Click and the drop-down handlers write the form values into a new query string and
 * redirect, so every filter passes through Page_Load again, and the Excel export reuses the same
 * condition without paging.
 */
namespace PRINENOR.Modules.ObneVel.query
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using PRINENOR.Controls;
    using PRINENOR.FX.Core.Config;
    using PRINENOR.FX.WebBase;
    using PRINENOR.Modules.ObneVel.Core;
    using PRINENOR.Modules.ObneVel.Core.Business.Basic;
    using PRINENOR.Modules.ObneVel.Core.Business.Consume;
    using PRINENOR.Modules.ObneVel.Core.Enums;
    using PRINENOR.Modules.ObneVel.WebBase;
    using PRINENOR.Utils;

    public partial class chargebook_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Shared by Page_Load (count and totals), LoadMainData (one page of rows) and the export
        /// handler (all rows); each call receives the SqlCondition string built in Page_Load.
        /// </summary>
        private ChargeMaster chargeBook = new ChargeMaster();

        private void Page_Load(object sender, System.EventArgs e)
        {
            // The filter is built only on the first request; later postbacks reuse SqlCondition,
            // OrderBy and the totals already stored, without rereading the query string.
            if (!Page.IsPostBack)
            {
                //软件类型为1时，则绑定当前机构，同时禁止查看全部机构
                if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftType == "1")
                {
                    // With SoftType "1" the shop picker is locked, and Page_Load below also
                    // ignores the shopCode parameter in that mode, using the page's own ShopCode.
                    this.txtShop.Enabled = false;
                    this.btnViewAllShop.Enabled = false;
                }

                LoadCustomerTypeItems();

                //修正当前页--親
                this.SaveCurrentPageIndex(hfCurrPage);

                #region *根据URL参数设置各控件的显示值*--親
                IfSearch = false;
                SqlCondition = "(Charge_Biz_Type='" + ((int)Core.Enums.ConsumeCharge.ChargeBizType.NormalConsumeCharge).ToString("d") + "' OR Charge_Biz_Type='" + ((int)Core.Enums.ConsumeCharge.ChargeBizType.NormalConsumeCharge).ToString("d") + "')";
                // Default sort; LoadMainData recognizes this exact text and may rewrite it, so
                // changing it here changes which branch runs there.
                OrderBy = "Charge_ID ASC";

                // Without issearch the page opens filtered to the user's own shop and to records
                // from today's date (yyyy-MM-dd) onward.
                if (Request.QueryString["issearch"] == null) //非查询跳转，使用默认条件--親
                {
                    //绑定当前门店
                    txtShop.Text = this.ShopName;
                    txtShop_hiddenValue.Value = this.ShopCode;

                    txtBeginDate.Text = (System.DateTime.Now).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    SqlCondition += " AND Shop_Code='" + txtShop_hiddenValue.Value + "' AND Operate_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else//加载参数值
                {
                    // In SoftType "1" mode the query string cannot switch shops; otherwise the
                    // shopCode parameter is filtered and, below, has its quotes doubled before
                    // entering the SQL text.
                    string shopCode = PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftType == "1" ? this.ShopCode : PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["shopCode"]);
                    if (!string.IsNullOrEmpty(shopCode))
                    {
                        SqlCondition += " AND Shop_Code='" + shopCode.Replace("'", "''") + "'";
                        this.IfSearch = true;
                        // The lookup only fills the shop text box; the filter is already appended,
                        // so a failed lookup is swallowed and the filter still applies.
                        try
                        {
                            ShopDict dict = new ShopDict();
                            string shopName = dict.GetEntity(shopCode).Shop_Name;
                            if (!string.IsNullOrEmpty(shopName))
                            {
                                txtShop.Text = shopName;
                                txtShop_hiddenValue.Value = shopCode;
                            }
                        }
                        catch { }
                    }
                    // The code treats -1 as no customer type given; any other integer is appended
                    // as a quoted Customer_Type value.
                    int customerType = context.GetIntFromQueryString("customertype");
                    if (customerType != -1)
                    {
                        SqlCondition += " AND Customer_Type='" + customerType.ToString() + "'";
                        this.IfSearch = true;
                        try
                        {
                            ddlCustomerType.ClearSelection();
                            // FindByValue returns null when no item has the value, so the
                            // assignment throws; the empty catch keeps the filter but leaves the
                            // list unselected.
                            ddlCustomerType.Items.FindByValue(customerType.ToString()).Selected = true;
                        }
                        catch { }
                    }

                    string filterKeyWords = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);//防SQL注入－親
                    string filterSearchField = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword filter needs both parameters; a keyword without a field, or a
                    // field without a keyword, adds nothing to the condition.
                    if (!string.IsNullOrEmpty(filterKeyWords) && !string.IsNullOrEmpty(filterSearchField))
                    {
                        SqlCondition += " AND";

                        txtKeyWords.Text = filterKeyWords;
                        string searchField = "";
                        if (!string.IsNullOrEmpty(filterSearchField))
                        {
                            // Maps the numeric searchfield code to a column, so only these five
                            // column names can enter the SQL text; e.g. searchfield=2 with
                            // keywords=8801 yields " AND CardNo LIKE '%8801%'".
                            if (filterSearchField == "1")
                            {
                                searchField = "[Name]";
                            }
                            else if (filterSearchField == "2")
                            {
                                searchField = "CardNo";
                            }
                            else if (filterSearchField == "3")
                            {
                                searchField = "Operator_Name";
                            }
                            else if (filterSearchField == "4")
                            {
                                searchField = "BizNo";
                            }
                            else if (filterSearchField == "5")
                            {
                                searchField = "PayType_Desc";
                            }
                            else
                            {
                                // An unrecognized searchfield code throws here, ending the request
                                // instead of searching some other column.
                                throw new System.Exception("未知的searchField:" + filterSearchField);
                            }
                        }
                        SqlCondition += " " + searchField;
                        // Single quotes in the keyword are doubled so the value stays inside its
                        // SQL string literal; e.g. O'Neil becomes O''Neil.
                        string keyWordsLiteral = filterKeyWords.Replace("'", "''");
                        string filterSearchType = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        if (!string.IsNullOrEmpty(filterSearchType))
                        {
                            // searchtype 1 gives a contains match and 2 an exact match; when the
                            // parameter is missing, the else branch below also uses a contains
                            // match.
                            if (filterSearchType == "1")//模糊匹配
                            {
                                SqlCondition += " LIKE '%" + keyWordsLiteral + "%'";
                            }
                            else if (filterSearchType == "2")//精确匹配
                            {
                                SqlCondition += " ='" + keyWordsLiteral + "'";
                            }
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + keyWordsLiteral + "%'";
                        }

                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(filterSearchField).Selected = true;
                        }
                        catch { }
                        this.IfSearch = true;
                    }

                    string beginDate = Request.QueryString["begindate"];
                    // Only text that DataValidator accepts as a date is appended, and it is used
                    // as given, so the database interprets its format.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        this.IfSearch = true;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end date is made inclusive: an end date of the 9th becomes
                        // Operate_Date < the 10th, so records at any time on the 9th are included.
                        System.DateTime endDate_temp = System.DateTime.Parse(endDate);
                        //结束日期+1，作为谓词条件--親
                        string dayAfterEndText = endDate_temp.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Operate_Date<'" + dayAfterEndText + "'";
                        // The box shows the chosen end date, not the day-after value used in the
                        // SQL.
                        txtEndDate.Text = endDate;//<--親<--注意这里是选中窗口值endDate
                        this.IfSearch = true;
                    }

                    //时间规则
                    string dateRule = context.GetStringFromQueryString("daterule");
                    // daterule only restores the drop-down selection; it adds nothing to
                    // SqlCondition.
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }

                    //排序方式
                    string orderBy = context.GetStringFromQueryString("orderby");
                    orderBy = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(orderBy);//防SQL注入
                    // The sort is accepted only when it equals an existing ddlOrderBy item value,
                    // so other text from the query string cannot become the ORDER BY.
                    if (!string.IsNullOrEmpty(orderBy) && ddlOrderBy.Items.FindByValue(orderBy) != null)
                    {
                        // A value such as "Charge_ID|DESC" becomes "Charge_ID DESC".
                        OrderBy = orderBy.Replace("|", " ");
                        try
                        {
                            ddlOrderBy.ClearSelection();
                            ddlOrderBy.Items.FindByValue(orderBy).Selected = true;
                        }
                        catch { }
                    }
                }
                #endregion

                //绑定总记录数--親
                RdCnt = chargeBook.GetDataListCnt(SqlCondition);

                //总计
                decimal totalCosts = 0;
                decimal totalDiscounts = 0;
                decimal totalCharges = 0;
                decimal totalPayAmount = 0;
                // Count and totals are computed once per filter on the first request and kept in
                // view state, so paging postbacks do not recompute them.
                chargeBook.GetTotalCharges(SqlCondition, out totalCosts, out totalDiscounts,out totalCharges, out totalPayAmount);
                TotalCosts = totalCosts;
                TotalDiscounts = totalDiscounts;
                TotalCharges = totalCharges;
                TotalPayAmount = totalPayAmount;
            }
        }

        #region 操作--親
        /// <summary>
        /// 根据当前页索引，绑定列表数据及分页
        /// </summary>
        /// <param name="currPage">当前页索引</param>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = OrderBy;
                // Only the two Charge_ID sorts are rewritten: on SQL Server 2000 the column is
                // cast to int so ordering is numeric (9 before 10); every other sort passes
                // through unchanged.
                if (orderBy == "Charge_ID ASC")
                {
                    orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(Charge_ID as int) ASC" : "Charge_ID ASC";
                }
                else if (orderBy == "Charge_ID DESC")
                {
                    orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(Charge_ID as int) DESC" : "Charge_ID DESC";
                }

                // Fetches only the requested page, sized by the base page's PageSize;
                // BindDataAndPager then binds the rows and the pager.
                DataTable tableList = chargeBook.GetDataList(currPage, PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, tableList);
                return true;
            }
            catch (System.Exception exp)
            {
                // The message goes into result and false makes Act return without rendering the
                // repeater.
                result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }
        }

        /// <summary>
        /// 客户端回发服务器后，执行的相关服务器操作
        /// </summary>
        /// <param name="actName">操作名</param>
        /// <param name="customArg">自定义参数</param>
        /// <param name="pageIndex">预导入目标页的页索引</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // A page change re-queries with the saved SqlCondition and OrderBy and returns the
            // repeater's rendered HTML in result rather than a full page.
            if (actName == "PageTo") //页面切换操作
            {
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                result = (new PRINENOR.Utils.Control()).RenderControl(myRepeater);
                return;
            }
            else
            {
                // customArg is read as "ids$source": "12,15$list" gives keyValues "12,15" and
                // actSource "list".
                string actSource = customArg.Split('$')[1];
                string keyValues = customArg.Split('$')[0];
                if (keyValues.Length == 0)
                {
                    // An empty id list ends the response here with an ERROR| line.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }

                string[] keysArray = keyValues.Split(',');

                switch (actName)//+++可自定义
                {
                    case "CX"://撤销
                        // Undo handles one record at a time; selecting more than one sets an error
                        // result.
                        if (keysArray.Length > 1)
                        {
                            result = CreateServerActResult("每次只能选中一项进行处理！", false);
                        }
                        break;
                }
            }
        }
        #endregion

        #region 导出到Excel--親
        /// <summary>
        /// Exports every row matching the current filter, not just the current page, and uses
        /// OrderBy as stored, without the Charge_ID rewrite done in LoadMainData.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, System.EventArgs e)
        {
            string orderBy = OrderBy;
            DataTable tableDataList = chargeBook.GetDataList(SqlCondition, orderBy);

            DataTable tableList = new DataTable();
            tableList.TableName = "消费收银记录";
            // These definitions only supply names and captions; each is copied into a new column,
            // so this list fixes which source columns are exported and in what order.
            foreach (DataColumn c_Name in new List<DataColumn>(){new DataColumn(){ColumnName="BizNo",Caption="收银单号"},
                                                            new DataColumn(){ColumnName="Charges",Caption="收款金额"},
                                                            new DataColumn(){ColumnName="PayType_Desc",Caption="付款方式"},
                                                            new DataColumn(){ColumnName="Customer_Type",Caption="顾客类型"},
                                                            new DataColumn(){ColumnName="Name",Caption="会员姓名"},
                                                            new DataColumn(){ColumnName="CardNo",Caption="会员卡号"},
                                                            new DataColumn(){ColumnName="Operate_Date",Caption="收银日期"},
                                                            new DataColumn(){ColumnName="Remark",Caption="备注"},
                                                            new DataColumn(){ColumnName="Operator_Name",Caption="操作员"},
                                                            new DataColumn(){ColumnName="Shop_Name",Caption="门店"}})
            {
                DataColumn c_new = new DataColumn();
                c_new.ColumnName = c_Name.ColumnName;
                c_new.DataType = c_Name.DataType;
                c_new.Caption = c_Name.Caption;
                tableList.Columns.Add(c_new);
            }

            //行转换内容
            foreach (DataRow dr_old in tableDataList.Rows)
            {
                DataRow dr_new = tableList.NewRow();
                foreach (DataColumn column in tableList.Columns)
                {
                    // Values are copied by column name, so each listed column must exist in the
                    // source table.
                    dr_new[column.ColumnName] = dr_old[column.ColumnName];
                    if (column.ColumnName == "Customer_Type")
                    {
                        // Customer type codes are replaced with their display text, the same text
                        // used for the drop-down labels.
                        dr_new[column.ColumnName] = Core.Enums.ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(dr_old[column.ColumnName].ToString());
                    }
                }
                tableList.Rows.Add(dr_new);
            }

            List<DataTable> exportTableList = new List<DataTable>();
            exportTableList.Add(tableList);
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(tableList.TableName, exportTableList, "");
        }
        #endregion

        #region 查询--親
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            string shopCode = txtShop_hiddenValue.Value;
            string customerType = ddlCustomerType.SelectedValue;
            // The tooltip placeholder text counts as no keyword.
            string keywords = (txtKeyWords.Text.Trim() == keywords_ToolTip) ? "" : txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue; //<亲>查询域(真实姓名、卡号、操作员、收银单号、付款方式)
            // Searches started from the form always request a contains match.
            string searchType = "1";
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            string orderBy = ddlOrderBy.SelectedValue;

            // Page_Load rebuilds the filter from these values; only keywords is URL-encoded, and
            // issearch=1 stops Page_Load from applying its default shop and date.
            string queryUrl = "shopCode=" + shopCode + "&customertype=" + customerType + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField
                + "&seachtype=" + searchType + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&orderby=" + orderBy
                + "&issearch=1";

            // A pagesize already in the URL is carried over to the new search.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryUrl += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // With endResponse true, the rest of the current request is not executed.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryUrl, true);
        }

        protected void ddlCustomerType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Changing this list runs a new search at once through the same redirect.
            this.btnSearch_Click(sender, e);
        }

        protected void ddlOperateType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        protected void ddlOrderBy_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        //绑定顾客类型项--親
        public void LoadCustomerTypeItems()
        {
            // The leading item with an empty value stands for no customer type chosen.
            ddlCustomerType.Items.Add(new ListItem("顾客类型", ""));
            foreach (Core.Enums.ConsumeCharge.CustomerType customertype in System.Enum.GetValues(typeof(Core.Enums.ConsumeCharge.CustomerType)))
            {
                // Each enum member becomes an item whose value is its number and whose label is
                // the converter text, so a customertype value from the query string can match an
                // item.
                ListItem li = new ListItem(Core.Enums.ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(customertype.ToString("d")), customertype.ToString("d"));
                ddlCustomerType.Items.Add(li);
            }
        }
        #endregion

        #region 其它方法--親
        protected string ShowCXIcon(string key, string bizNo, string billStatus, string billType)
        {
            // No undo icon when either condition holds; otherwise a link calling the client
            // function scx with the record key and bill number.
            if (billType == ((int)Core.Enums.BillType.CXBill).ToString("d")//账单类型为撤销
                || billStatus == ((int)Core.Enums.BillStatus.Normal).ToString("d"))//账单状态已然处于撤销状态
            {
                return "";
            }
            else
            {
                return "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + bizNo + "');\"><img src=\"/admin/icons/undo.png\" alt=\"撤单\"/></a>";
            }
        }

        /// <summary>
        /// Gives the base page the repeater it binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }

        /// <summary>
        /// The totals live in view state so they survive paging postbacks; an unset entry reads as
        /// 0, since Convert.ToDecimal(null) returns 0.
        /// </summary>
        protected decimal TotalCosts
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalCosts"]);
            }
            set
            {
                ViewState["TotalCosts"] = value;
            }
        }
        protected decimal TotalDiscounts
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalDiscounts"]);
            }
            set
            {
                ViewState["TotalDiscounts"] = value;
            }
        }
        protected decimal TotalCharges
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalCharges"]);
            }
            set
            {
                ViewState["TotalCharges"] = value;
            }
        }
        protected decimal TotalPayAmount
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalPayAmount"]);
            }
            set
            {
                ViewState["TotalPayAmount"] = value;
            }
        }
        #endregion
    }
}
