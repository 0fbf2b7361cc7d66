/*
 * Lists the shop's charge records in a paged repeater, turns query-string values into a SQL
 * filter, and offers a single-record CX action and an Excel export. On the first GET, Page_Load
 * fills the dropdowns and builds SqlCondition and OrderBy. It then stores the matching row count
 * in RdCnt and the four totals in ViewState-backed properties. Search controls never filter in
 * place: btnSearch_Click and the dropdown handlers redirect back to this page with the filter in
 * the query string and issearch=1, so Page_Load rebuilds everything. Paging arrives later through
 * Act("PageTo") and LoadMainData, and the export reuses the same SqlCondition and OrderBy without
 * paging.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web.UI.WebControls;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Enums;
using ConsumeChargeConverter = PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using System.Collections.Generic;
using System.Data;

namespace PRINENOR.Modules.Membershop.consume
{
    public partial class chargebook_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Shared data-access object; Page_Load, LoadMainData and the export all pass the same
        /// SqlCondition to it.
        /// </summary>
        private ChargeMaster chargeBook = new ChargeMaster();

        /// <summary>
        /// 本页面要显示的汇总信息
        /// </summary>
        protected decimal TotalCosts
        {
            // The four totals are held in ViewState so they survive postbacks; Convert.ToDecimal
            // returns 0 for a missing entry, so they read as 0 until Page_Load sets them.
            get { return Convert.ToDecimal(ViewState["TotalCosts"]); }
            set { ViewState["TotalCosts"] = value; }
        }
        protected decimal TotalDiscounts
        {
            get { return Convert.ToDecimal(ViewState["TotalDiscounts"]); }
            set { ViewState["TotalDiscounts"] = value; }
        }
        protected decimal TotalCharges
        {
            get { return Convert.ToDecimal(ViewState["TotalCharges"]); }
            set { ViewState["TotalCharges"] = value; }
        }
        protected decimal TotalPayAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalPayAmount"]); }
            set { ViewState["TotalPayAmount"] = value; }
        }
        protected string SystemApplyMode
        {
            // Set only in the first-GET branch of Page_Load; if the ViewState entry is absent,
            // ToString on null throws. The export reads it to decide whether to add the merchant
            // column.
            get { return ViewState["SystemApplyMode"].ToString(); }
            set { ViewState["SystemApplyMode"] = value; }
        }

        #region public /*UI BIND*/
        /// <summary>
        /// 绑定页面控件数据
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            // All filter building runs only on the first GET; postbacks rely on the values already
            // stored in SqlCondition, OrderBy and ViewState.
            if (!Page.IsPostBack)
            {
                //1、租户系统管理模式
                SystemApplyMode = base.SystemConfig.BizConfigInfo.System_Apply_Mode;

                //2、绑定下拉选项
                LoadCustomerTypeItems();
                // Fill the dropdowns before any SelectedValue or FindByValue call below, since
                // those look up items that must already be present.
                LoadOperators();

                //3、保存页面当前页的索引值
                base.SaveCurrentPageIndex(hfCurrPage);

                //4、查询
                this.IfSearch = false;
                // Every query is limited to the current shop; the filters below are appended to
                // this with " AND".
                this.SqlCondition = "Shop_Code='" + base.ShopCode + "'" ;
                this.OrderBy = "Charge_ID DESC";

                // Without issearch the page opens in its default view: records from today onward
                // taken by the logged-in employee.
                if (Request.QueryString["issearch"] == null)
                {
                    this.txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd",System.Globalization.CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Operate_Date>='" + this.txtBeginDate.Text + "' AND Operator_Code='"+base.EmployeeID+"'";
                    this.IfSearch = true;

                    //设定optrators下拉列表
                    this.ddlOperators.ClearSelection();
                    // Assigning a DropDownList SelectedValue that is not in the list throws, so a
                    // missing employee just leaves the list unselected.
                    try
                    {
                        this.ddlOperators.SelectedValue = base.EmployeeID;
                    }
                    catch { }
                }
                else
                {
                    //4-1操作人过滤
                    string searchOperator = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["operator"]);
                    if (!string.IsNullOrEmpty(searchOperator))
                    {
                        // Single quotes are doubled so the value stays inside the SQL string
                        // literal.
                        this.SqlCondition += " AND Operator_Code='" + searchOperator.Replace("'", "''") + "'";

                        this.IfSearch = true;

                        //设定ddlOperators
                        this.ddlOperators.ClearSelection();
                        try
                        {
                            this.ddlOperators.SelectedValue = searchOperator;
                        }
                        catch { }
                    }

                    //4-2顾客类型过滤
                    int customerType = this.context.GetIntFromQueryString("customertype");

                    // The code treats -1 as "customer type not given", and then skips this filter.
                    if (customerType != -1)
                    {
                        this.SqlCondition += " AND Customer_Type='" + customerType.ToString() + "'";
                        this.IfSearch = true;
                        //设定ddlCustomerType
                        this.ddlCustomerType.ClearSelection();
                        try
                        {
                            // FindByValue returns null when no item matches, and the resulting
                            // exception is swallowed, so an unknown value only leaves the dropdown
                            // unselected.
                            this.ddlCustomerType.Items.FindByValue(customerType.ToString()).Selected = true;
                        }
                        catch { }
                    }
                    //4-3搜索关键字及搜索字段类型过滤
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);

                    // A keyword filter needs both the keyword and the field choice. The clause is
                    // built in pieces: " AND", then the column, then the operator and value.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        this.SqlCondition += " AND";
                        this.txtKeyWords.Text = keywords;

                        string searchFiled_Temp = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Maps the numeric field code to a column, for example "2" selects
                            // CardNo. Any code outside 1 to 7 throws and aborts the page load.
                            if (searchField == "1")
                            {
                                searchFiled_Temp = "[Name]";//会员姓名,sqlserver中Name是关键字，所以这里需要加操作符[]
                            }
                            else if (searchField == "2")
                            {
                                searchFiled_Temp = "CardNo";//会员卡号
                            }
                            else if (searchField == "3")
                            {
                                searchFiled_Temp = "Operator_Name";
                            }
                            else if (searchField == "4")
                            {
                                searchFiled_Temp = "BizNo";
                            }
                            else if (searchField == "5")
                            {
                                searchFiled_Temp = "PayType_Desc";
                            }
                            else if (searchField == "6")
                            {
                                searchFiled_Temp = "Merchant_Code";
                            }
                            else if (searchField == "7")
                            {
                                searchFiled_Temp = "Merchant_Name";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchFiled_Temp);
                            }
                        }

                        // With searchField "2" and keyword "A1", this step and the LIKE branch
                        // below yield " AND CardNo LIKE '%A1%'".
                        this.SqlCondition += " " + searchFiled_Temp;

                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);

                        // Quotes are doubled after the keyword was already filtered, so an
                        // embedded quote stays inside the literal.
                        string keywords_Sql = keywords.Replace("'", "''");

                        if (!string.IsNullOrEmpty(searchType))
                        {
                            // searchType "1" is a substring match and "2" is an exact match; when
                            // searchtype is missing, the else branch below also uses the substring
                            // match.
                            if (searchType == "1")
                            {
                                this.SqlCondition += " LIKE '%" + keywords_Sql + "%'";
                            }
                            else if (searchType == "2")
                            {
                                this.SqlCondition += " " + "='" + keywords_Sql + "'";
                            }
                        }
                        else
                        {
                            this.SqlCondition += " LIKE '%" + keywords_Sql + "%'";
                        }

                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        this.IfSearch = true;
                    }
                    //4-4时间范围查询条件
                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is applied only when it is present and validates as a date;
                    // the raw text goes into the clause and back into the textbox.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        this.SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;
                        this.IfSearch = true;
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end bound is exclusive and pushed one day forward, so records from
                        // anywhere within the chosen end day still match. An end date of day D
                        // becomes Operate_Date < D+1.
                        DateTime endDateTime = DateTime.Parse(endDate);
                        string endDate_tommorrow = endDateTime.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Operate_Date<'" + endDate_tommorrow + "'";
                        this.txtEndDate.Text = endDate;
                        this.IfSearch = true;
                    }

                    //设定ddlDateRule
                    string dateRule = this.context.GetStringFromQueryString("daterule");

                    // daterule only restores the dropdown selection; it adds nothing to
                    // SqlCondition.
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }

                    //4-6设定DayAccount相关的查询条件
                    string dayAccountFlag = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountflag"]);
                    string dayAccountID = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountid"]);

                    if (!string.IsNullOrEmpty(dayAccountFlag))
                    {
                        // Any non-empty settle flag filters on Settle_Account_Flag, with its
                        // quotes doubled.
                        this.SqlCondition += " AND Settle_Account_Flag='" + dayAccountFlag.Replace("'", "''") + "'";
                        this.IfSearch = true;
                        long settleAccountID;
                        // The settle-account ID is added only when it parses as a long and the
                        // flag equals the SettleAccounted value rendered as a decimal string. With
                        // any other flag, the ID is ignored and the textbox stays empty.
                        if (!string.IsNullOrEmpty(dayAccountID) && long.TryParse(dayAccountID, out settleAccountID) && dayAccountFlag == Convert.ToInt32(OperatorSettleAccountFlag.SettleAccounted).ToString("d"))
                        {
                            this.SqlCondition += " AND Settle_Account_ID=" + dayAccountID;
                            this.txtDayAccountID.Text = dayAccountID;
                        }

                        this.ddlDayAccountFlag.ClearSelection();
                        try
                        {
                            this.ddlDayAccountFlag.Items.FindByValue(dayAccountFlag).Selected = true;
                        }
                        catch { }
                    }
                    //4-8设定前端OrderBy
                    string orderBy = this.context.GetStringFromQueryString("orderby");
                    orderBy = SecurityHelper.FiltrateSqlInjectionCharacters(orderBy);

                    // Only values that exist as items in ddlOrderBy are accepted. Other values
                    // keep the default "Charge_ID DESC".
                    if (!string.IsNullOrEmpty(orderBy) && this.ddlOrderBy.Items.FindByValue(orderBy) != null)
                    {
                        // Items store the column and direction separated by "|", so
                        // "Charge_ID|ASC" becomes "Charge_ID ASC".
                        this.OrderBy = orderBy.Replace("|", " ");
                        //设定ddlSortBy
                        try
                        {
                            this.ddlOrderBy.ClearSelection();
                            this.ddlOrderBy.Items.FindByValue(orderBy).Selected = true;
                        }
                        catch { }
                    }
                }
                //5 总数
                this.RdCnt = chargeBook.GetDataListCnt(this.SqlCondition);
               
                //6 绑定汇总，新需求加入以后，只查询这个值
                decimal _TotalCosts = 0.0M;
                decimal _TotalDiscounts = 0.0M;
                decimal _TotalCharges = 0.0M;
                decimal _TotalPayAmount = 0.0M;
                // The totals cover every row matching the condition, not just the visible page,
                // and are kept in ViewState for later postbacks.
                chargeBook.GetTotalCharges(this.SqlCondition, out _TotalCosts, out _TotalDiscounts, out _TotalCharges, out _TotalPayAmount);
                this.TotalCosts = _TotalCosts;
                this.TotalDiscounts = _TotalDiscounts;
                this.TotalCharges = _TotalCharges;
                this.TotalPayAmount = _TotalPayAmount;
            }
        }
        #endregion

        #region Business Logic
        //加载数据 
        private new bool LoadMainData(int currPage)
        {
            try
            {
                #region Order By Fixed
                string actOrderBy = this.OrderBy;
                
                // Only the two Charge_ID orderings are rewritten. On SQL2000 the column is cast to
                // int so sorting is numeric; every other OrderBy value passes through unchanged.
                if (actOrderBy == "Charge_ID ASC")
                {
                    actOrderBy = FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(Charge_ID as int) ASC" : "Charge_ID ASC";
                }
                else if (actOrderBy == "Charge_ID DESC")
                {
                    actOrderBy = FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(Charge_ID as int) DESC" : "Charge_ID DESC";
                }
                #endregion

                // Fetches only one page of base.PageSize rows, using the condition built in
                // Page_Load.
                DataTable dt = chargeBook.GetDataList(currPage, base.PageSize, this.SqlCondition, actOrderBy);
                    
                base.BindDataAndPager(currPage, dt);
                  
                return true;
            }
            catch (Exception ex)
            {
                // On failure the message goes to result and false is returned, so Act skips
                // rendering.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        
        /// <summary>
        /// *页面自定义操作统一入口
        /// </summary>
        /// <param name="actName">自定义操作名</param>
        /// <param name="customArg">自定义操作参数</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // "PageTo" loads the requested page, and the rendered repeater markup becomes the
            // response held in result.
            if (actName == "PageTo")
            {
                // pageIndex must be an integer string; int.Parse throws otherwise.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                this.result = new Control().RenderControl(this.rpMain);
                return;
            }
            // Every other action expects customArg in the form "ids$reason": comma-separated IDs
            // before the '$' and free text after it. Without a '$', indexing [1] throws.
            string costBack = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];

            if(ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                // Response.End stops the request here, so nothing below runs with an empty ID
                // list.
                Response.End();
            }

            string[] idArray = ids.Split(',');

            #region Respond
            //1.撤单
            if (actName == "CX")
            {
                // CX works on exactly one record. Selecting several returns an error result
                // without calling the business layer.
                if (idArray.Length > 1)
                {
                    this.result = this.CreateServerActResult("每次只能选中一项进行处理！", false);
                    return;
                }
                try
                {
                    #region BizLogic
                    // With one selected ID, ids is that single ID, which is converted to int for
                    // CXBill.
                    string ChargeID = ids;
                    string cx_Remark = "撤单原因：" + costBack;
                    string cx_OperatorCode = base.EmployeeID;
                    string cx_OperatorName = base.EmployeeName;
                    string ConsumeType = "1";
                    #endregion

                    string retStr_Success;
                    string retStr_Failure;

                    PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge chargeObj = new PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge();
                    
                    // CXBill reports its outcome through the return value and two out messages.
                    // The success message goes to the client as extra data, and the failure
                    // message is appended to the error text.
                    if (!chargeObj.CXBill(
                        Convert.ToInt32(ChargeID),
                        this.EmployeeID,
                        this.EmployeeName,
                        cx_OperatorCode,
                        cx_OperatorName,
                        this.ShopCode,
                        cx_Remark,
                        ConsumeType,
                        this.SystemConfig,
                        out retStr_Success,
                        out retStr_Failure))
                    {
                        this.result = this.CreateServerActResult("撤单失败：" + retStr_Failure, false);
                    }
                    else
                    {
                        this.result = this.CreateServerActResult("撤单成功！", true, retStr_Success);
                    }
                }
                catch (Exception ex)
                {
                    this.result = this.CreateServerActResult("撤单失败：" + ex.Message, false);
                }
            }
            #endregion
        }

        #region ExportToExcel

        /// <summary>
        /// 导出到Excel
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //1、查询，导出当前查询条件下的所有记录

            string sqlOrderBy = this.OrderBy;

            // This overload takes no page arguments and uses the raw OrderBy, without the SQL2000
            // cast from LoadMainData.
            DataTable dt = chargeBook.GetDataList(this.SqlCondition, sqlOrderBy);
            //设置要导出的字段
            DataTable dt_Export = new DataTable();

            // The table name is also used as the export name passed to ExcelHelper.
            dt_Export.TableName = "收银记录";

            List<DataColumn> listCols = new List<DataColumn>();
            listCols.Add(new DataColumn() { ColumnName = "Operate_Date", Caption = "收银时间" });
            listCols.Add(new DataColumn() { ColumnName = "BizNo", Caption = "交易流水号" });
            listCols.Add(new DataColumn() { ColumnName = "Costs", Caption = "本单金额" });
            listCols.Add(new DataColumn() { ColumnName = "Discounts", Caption = "优惠金额" });
            listCols.Add(new DataColumn() { ColumnName = "Charges", Caption = "优惠后金额" });
            listCols.Add(new DataColumn() { ColumnName = "PayType_Desc", Caption = "支付方式" });
            listCols.Add(new DataColumn() { ColumnName = "Customer_Type", Caption = "顾客类型" });
            listCols.Add(new DataColumn() { ColumnName = "Name", Caption = "会员姓名" });
            listCols.Add(new DataColumn() { ColumnName = "CardNo", Caption = "会员卡号" });
            // The settlement-merchant column is exported only when SystemApplyMode is "2".
            if (SystemApplyMode == "2")
            {
                listCols.Add(new DataColumn() { ColumnName = "Merchant_Name", Caption = "结算商户" });
            }
            listCols.Add(new DataColumn() { ColumnName = "Remark", Caption = "备注" });
            listCols.Add(new DataColumn() { ColumnName = "Operator_Name", Caption = "操作员" });

            // Fresh columns are copied from the template list. DataType is left at its default,
            // which is string, so every exported value is stored as text.
            foreach (var c in listCols)
            {
                DataColumn cElement = new DataColumn();
                cElement.ColumnName = c.ColumnName;
                cElement.DataType = c.DataType;
                cElement.Caption = c.Caption;
                dt_Export.Columns.Add(cElement);
            }

            foreach (DataRow row in dt.Rows)
            {
                DataRow rowElement = dt_Export.NewRow();

                foreach (DataColumn c in dt_Export.Columns)
                {
                    // Each export column name must also exist in the source table, otherwise the
                    // indexer throws.
                    rowElement[c.ColumnName] = row[c.ColumnName];
                    if (c.ColumnName == "Customer_Type")
                    {
                        // Customer_Type is replaced by its display text through the same converter
                        // that fills ddlCustomerType.
                        rowElement[c.ColumnName] = ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(row[c.ColumnName].ToString());
                    }
                }
                dt_Export.Rows.Add(rowElement);
            }

            List<System.Data.DataTable> dataTables = new List<System.Data.DataTable>();
            dataTables.Add(dt_Export);

            ExcelHelper.ExportToExcel_AspNet(dt_Export.TableName, dataTables, "");
        }
        #endregion

        #endregion

        #region Event
        /// <summary>
        /// Collects the current filter controls into a query string and redirects, so the filter is
        /// applied by Page_Load on the new GET.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string searchOperator = ddlOperators.SelectedValue;
            string searchCustomerType = ddlCustomerType.SelectedValue;

            // A value equal to the tooltip placeholder counts as no input; the same applies to the
            // settle-account ID below.
            string keyWords = txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            // Always "1", the substring match used by Page_Load's keyword branch.
            string searchType = "1";

            string dateRule = ddlDateRule.SelectedValue;

            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();

            string dayAccountFlag = ddlDayAccountFlag.SelectedValue;
            string dayAccountID = this.txtDayAccountID.Text.Trim()==this.dayAccountID_ToolTip?"":this.txtDayAccountID.Text.Trim();

            string orderBy = ddlOrderBy.SelectedValue;

            string qs = "operator=" + searchOperator + "&customertype=" + searchCustomerType + "&keywords=" + Server.UrlEncode(keyWords) + "&searchfield=" + searchField + "&seachtype=" + searchType + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&orderby=" + orderBy + "&dayaccountflag=" + dayAccountFlag + "&dayaccountid=" + dayAccountID + "&issearch=1";

            // The page size is carried over from the current URL so the redirect keeps it.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                qs += "&pagesize=" + Request.QueryString["pagesize"];   
            }

            // Passing true ends the current response after the redirect.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qs,true);
        }
        /// <summary>
        /// All of the dropdown change handlers re-run the full search, so any filter change reloads
        /// through the redirect.
        /// </summary>
        protected void ddlCustomerType_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        protected void ddlOperateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        protected void ddlOperators_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        #endregion

        #region UI
        //顾客类型
        public void LoadCustomerTypeItems()
        {
            // The empty-value first item stands for "all customer types".
            this.ddlCustomerType.Items.Add(new ListItem("顾客类型", ""));

            // Each value of the CustomerType enum becomes one item; enumerating as int requires
            // the enum to have an int underlying type.
            Array arrCustomerType = Enum.GetValues(typeof(PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType));

            foreach (int i in arrCustomerType)
            {
                ListItem item = new ListItem(ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(i.ToString()), i.ToString());
                this.ddlCustomerType.Items.Add(item);
            }
        }
        //结算操作员
        private void LoadOperators()
        {
            Operator opObj = new Operator();

            // Only operators of the current shop, in Employee_Code order.
            DataTable dtOperator = opObj.GetOperators("Shop_Code='" + base.ShopCode + "'", "Employee_Code ASC");

            this.ddlOperators.DataSource = dtOperator;
            this.ddlOperators.DataTextField = "Employee_Name";
            this.ddlOperators.DataValueField = "Employee_Code";
            this.ddlOperators.DataBind();

            // The placeholder is inserted after DataBind, since binding replaces the item list.
            this.ddlOperators.Items.Insert(0, new ListItem("操作员", ""));
        }
        #endregion

        /// <summary>
        /// Exposes the repeater that the base class binds and pages.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return this.rpMain; }
        }
    }
}
