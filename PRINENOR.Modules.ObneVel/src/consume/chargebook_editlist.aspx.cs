/*
 * Lists the consume charge bills of one shop, limited to the NormalConsumeCharge biz type. On the
 * first GET, Page_Load builds SqlCondition and OrderBy from the query string, counts the bills and
 * stores four totals in ViewState for display. The search and dropdown handlers only redirect with
 * the filters in the URL, so filtering always runs in Page_Load. Act serves paging with the same
 * condition, and the CX action cancels one selected bill through ConsumeCharge.CXBill. The Excel
 * export reads the matching bills with the stored condition and order.
 */
using System;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using System.Collections.Generic;
using PRINENOR.FX.Core.Config;
using System.Globalization;
using PRINENOR.FX.Core;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.FX.WebBase;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Enums;
using static PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge;

namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class chargebook_editlist : PRINENOR.Modules.ObneVel.WebBase.BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// The four totals live in ViewState, so values computed once on the first load survive
        /// postbacks; a missing entry converts to 0.
        /// </summary>
        protected decimal TotalCosts
        {
            get
            {
                return Convert.ToDecimal(this.ViewState["TotalCosts"]);
            }
            set
            {
                this.ViewState["TotalCosts"] = value;
            }
        }
        protected decimal TotalDiscounts
        {
            get
            {
                return Convert.ToDecimal(this.ViewState["TotalDiscounts"]);
            }
            set
            {
                this.ViewState["TotalDiscounts"] = value;
            }
        }
        protected decimal TotalCharges
        {
            get
            {
                return Convert.ToDecimal(this.ViewState["TotalCharges"]);
            }
            set
            {
                this.ViewState["TotalCharges"] = value;
            }
        }
        protected decimal TotalPayAmount
        {
            get
            {
                return Convert.ToDecimal(this.ViewState["TotalPayAmount"]);
            }
            set
            {
                this.ViewState["TotalPayAmount"] = value;
            }
        }

        /// <summary>
        /// 消费收银主单业务类对象
        /// </summary>
        ChargeMaster chargeBook = new ChargeMaster();

        /// <summary>
        /// 页面载入
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            //首次加载
            if (!this.Page.IsPostBack)
            {
                // Filled before the query string is read, because restoring the selection looks
                // the item up by value.
                this.LoadCustomerTypeItems();

                //将当前页码保存到隐藏域
                this.SaveCurrentPageIndex(this.hfCurrPage);

                #region 构造查询条件
                //是否查询标记
                this.IfSearch = false;

                // The base condition limits rows to this shop and to the numeric code of
                // NormalConsumeCharge; every later clause is appended with AND.
                this.SqlCondition = "Shop_Code='" + this.ShopCode + "' AND (Charge_Biz_Type='" + ((int)Core.Enums.ConsumeCharge.ChargeBizType.NormalConsumeCharge).ToString("d") + "' OR Charge_Biz_Type='" + ((int)Core.Enums.ConsumeCharge.ChargeBizType.NormalConsumeCharge).ToString("d") + "')";

                // Default order; LoadMainData recognises this exact text when it adjusts the order
                // for SQL2000.
                this.OrderBy = "Charge_ID ASC";

                //首次查询 加载当前日期的数据
                if (Request.QueryString["issearch"] == null)
                {
                    // Without issearch, only bills from the start of today are shown, and today's
                    // date is placed in the begin box as yyyy-MM-dd.
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    this.SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                #endregion

                #region 根据查询条件调整界面

                // A URL carrying issearch skips the today default and applies only the filters it
                // contains.
                if (Request.QueryString["issearch"] != null)
                {
                    //会员种类
                    int customerType = context.GetIntFromQueryString("customertype");
                    // A value of -1 means no customer type filter; customertype=1 adds " AND
                    // Customer_Type='1'".
                    if (customerType != -1)
                    {
                        this.SqlCondition += " AND Customer_Type='" + customerType.ToString() + "'";
                        this.IfSearch = true;

                        try
                        {
                            this.ddlCustomerType.ClearSelection();
                            // FindByValue returns null for a value that is not listed. The
                            // exception is swallowed, so the filter still applies with the
                            // dropdown left unchanged.
                            this.ddlCustomerType.Items.FindByValue(customerType.ToString()).Selected = true;
                        }
                        catch
                        {
                        }
                    }

                    //关键字，搜索字段
                    string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // Keyword and field are both required; either one alone adds nothing.
                    if (!string.IsNullOrEmpty(keyWords) && !string.IsNullOrEmpty(searchField))
                    {
                        this.SqlCondition += " AND";

                        this.txtKeyWords.Text = keyWords;

                        // Quotes are doubled once here and the literal is reused by both
                        // operators, e.g. O'Hara becomes O''Hara.
                        string keyWordsLiteral = keyWords.Replace("'", "''");

                        string searchColumn = "";
                        // Codes 1 to 5 choose the column. searchfield=4 with keyword 88 and no
                        // searchtype gives " AND BizNo LIKE '%88%'".
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            if (searchField == "1")
                            {
                                searchColumn = "[Name]";
                            }
                            else if (searchField == "2")
                            {
                                searchColumn = "CardNo";
                            }
                            else if (searchField == "3")
                            {
                                searchColumn = "Operator_Name";
                            }
                            else if (searchField == "4")
                            {
                                searchColumn = "BizNo";
                            }
                            else if (searchField == "5")
                            {
                                searchColumn = "PayType_Desc";
                            }
                            else
                            {
                                // Any other code throws outside a try and fails the first load.
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }
                        this.SqlCondition += " " + searchColumn;

                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // searchtype 1 is a contains match and 2 an exact match; a missing
                        // searchtype falls back to contains.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            //按模糊查找
                            if (searchType == "1")
                            {
                                this.SqlCondition += " LIKE '%" + keyWordsLiteral + "%'";
                            }
                            //按精确查找
                            else if (searchType == "2")
                            {
                                this.SqlCondition += " ='" + keyWordsLiteral + "'";
                            }
                        }
                        else
                        {
                            //按模糊查找
                            this.SqlCondition += " LIKE '%" + keyWordsLiteral + "%'";
                        }

                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch
                        {
                        }

                        this.IfSearch = true;
                    }

                    //开始日期
                    string beginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginDate))
                    {
                        // Once DataValidator accepts it, the begin date is inserted exactly as
                        // typed, so the SQL literal keeps whatever format was entered.
                        if (DataValidator.IsDateTime(beginDate))
                        {
                            this.SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                            this.txtBeginDate.Text = beginDate;

                            this.IfSearch = true;
                        }
                    }

                    //结束日期
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate))
                    {
                        if (DataValidator.IsDateTime(endDate))
                        {
                            DateTime dt = DateTime.Parse(endDate);
                            // The end bound is exclusive on the next day, formatted with the
                            // invariant culture. An end date of day D becomes Operate_Date < D+1
                            // and covers all of day D.
                            string dayAfterEndText = dt.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                            this.SqlCondition += " AND Operate_Date<'" + dayAfterEndText + "'";
                            this.txtEndDate.Text = endDate;

                            this.IfSearch = true;
                        }
                    }

                    //日期范围
                    string dateRule = context.GetStringFromQueryString("daterule");
                    // Only the dropdown is restored; the date rule adds no condition.
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch
                        {
                        }
                    }

                    string dayAccountFlag = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountflag"]);
                    string dayAccountID = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountid"]);
                    if (!string.IsNullOrEmpty(dayAccountFlag))
                    {
                        this.SqlCondition += " AND Settle_Account_Flag='" + dayAccountFlag.Replace("'", "''") + "'";

                        this.IfSearch = true;

                        if (!string.IsNullOrEmpty(dayAccountID))
                        {
                            //如果是按日对账查询
                            int settleAccountID;
                            // The settle batch filter needs the flag to equal SettleAccounted's
                            // numeric text and the id to parse as an int. Otherwise only the flag
                            // filter applies and the id box is not filled.
                            if (dayAccountFlag == ((int)OperatorSettleAccountFlag.SettleAccounted).ToString("d") && int.TryParse(dayAccountID, out settleAccountID))
                            {
                                this.SqlCondition += " AND Settle_Account_ID=" + settleAccountID.ToString();
                                this.txtDayAccountID.Text = dayAccountID;
                            }
                        }
                        try
                        {
                            this.ddlDayAccountFlag.ClearSelection();
                            this.ddlDayAccountFlag.Items.FindByValue(dayAccountFlag).Selected = true;
                        }
                        catch
                        {
                        }
                    }

                    //排序字段
                    string orderBy = context.GetStringFromQueryString("orderby");
                    orderBy = SecurityHelper.FiltrateSqlInjectionCharacters(orderBy);
                    if (!string.IsNullOrEmpty(orderBy))
                    {
                        // Only an order that exists in ddlOrderBy is used. A '|' splits column and
                        // direction, so Charge_ID|DESC becomes Charge_ID DESC, which LoadMainData
                        // then recognises.
                        ListItem orderByItem = this.ddlOrderBy.Items.FindByValue(orderBy);
                        if (orderByItem != null)
                        {
                            this.OrderBy = orderBy.Replace("|", " ");
                            this.ddlOrderBy.ClearSelection();
                            orderByItem.Selected = true;
                        }
                    }
                }

                #endregion

                #region 查询页面所需基本数据集
                // The count and the totals are computed once on the first load over every matching
                // bill, not just one page; Act's paging does not recompute them.
                this.RdCnt = chargeBook.GetDataListCnt(this.SqlCondition);

                decimal totalCosts = 0.0m;
                decimal totalDiscounts = 0.0m;
                decimal totalCharges = 0.0m;
                decimal totalPayAmount = 0.0m;
                // The four totals come back through out parameters and are copied into the
                // ViewState-backed properties.
                chargeBook.GetTotalCharges(this.SqlCondition, out totalCosts, out totalDiscounts, out totalCharges, out totalPayAmount);

                this.TotalCosts = totalCosts;
                this.TotalDiscounts = totalDiscounts;
                this.TotalCharges = totalCharges;
                this.TotalPayAmount = totalPayAmount;
                #endregion
            }
        }

        /// <summary>
        /// 载入数据
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = this.OrderBy;
                // On SQL2000 the two Charge_ID orders are cast to int for numeric ordering, so 10
                // follows 9. Other orders pass through unchanged.
                if (orderBy == "Charge_ID ASC")
                {
                    orderBy = (DBConfig.DBVersion == DBVersion.SQL2000) ? "cast(Charge_ID as int) ASC" : "Charge_ID ASC";
                }
                else if (orderBy == "Charge_ID DESC")
                {
                    orderBy = (DBConfig.DBVersion == DBVersion.SQL2000) ? "cast(Charge_ID as int) DESC" : "Charge_ID DESC";
                }

                // Reads only the requested page, PageSize rows, with the same condition that
                // produced RdCnt.
                DataTable dt = chargeBook.GetDataList(currPage, PageSize, SqlCondition, orderBy);

                this.BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                // The error text becomes the reply, and false makes Act return before rendering.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 响应异步局部提交
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //翻页
            if (actName == "PageTo")
            {
                // A failed load leaves the error text from LoadMainData as the reply; otherwise
                // the repeater markup is returned.
                if (!LoadMainData(int.Parse(pageIndex))) { return; }

                result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);

                return;
            }
            else
            {
                // customArg has the form "ids$text": for "15$wrong item", selVal is "15" and
                // inputText is "wrong item". An argument without '$' makes [1] throw.
                string inputText = customArg.Split('$')[1];
                string selVal = customArg.Split('$')[0];
                if (selVal.Length == 0)
                {
                    // An empty selection sends an ERROR reply, and Response.End stops the request.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] selValArray = selVal.Split(',');

                //撤单
                if (actName == "CX")
                {
                    //业务状态
                    if (selValArray.Length > 1)
                    {
                        // Cancelling works on one bill at a time, so a selection such as "15,16"
                        // is refused here before CXBill runs.
                        result = CreateServerActResult("每次只能选中一项进行处理！", false);
                        return;
                    }
                    try
                    {
                        #region 参数拼接/验证
                        //撤单原因
                        string reason = "撤单原因：" + inputText;
                        #endregion

                        // Both values are filled by CXBill as out parameters; retMsg travels with
                        // the success reply.
                        string retMsg = null;
                        string url = null;
                        // CXBill receives the bill id, the current employee and shop, the prefixed
                        // reason and SystemConfig. A non-numeric id makes int.Parse throw into the
                        // catch below.
                        bool cancelled = new Core.Business.Consume.ConsumeCharge().CXBill(int.Parse(selVal), this.EmployeeID, this.EmployeeName, this.ShopCode, reason, this.SystemConfig, out retMsg, out url);
                        if (!cancelled)
                        {
                            result = CreateServerActResult("撤单失败：" + url, false);
                        }
                        else
                        {
                            result = CreateServerActResult("撤单成功！", true, retMsg);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception, including a failed id parse, is reported as a failed
                        // cancel instead of breaking the reply.
                        result = CreateServerActResult("撤单失败：" + ex.Message, false);
                    }
                }
            }
        }

        /// <summary>
        /// 导出至EXCEL
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //导出当前检索的全部数据

            string orderBy = this.OrderBy;

            // This overload takes no page number. The stored OrderBy is used without the SQL2000
            // cast that LoadMainData applies.
            DataTable dt = chargeBook.GetDataList(this.SqlCondition, orderBy);
            System.Data.DataTable exportToDT = new DataTable();
            exportToDT.TableName = "消费收银记录";

            //根据实际列数构造EXCEL列/标头
            foreach (DataColumn column in new List<DataColumn>()
				{
					new DataColumn(){ ColumnName="BizNo",Caption="收银单号"},
					new DataColumn(){ ColumnName="Costs",Caption="本单金额"},
					new DataColumn(){ ColumnName="Discounts",Caption="优惠金额"},
					new DataColumn(){ ColumnName="Charges",Caption="优惠后金额"},
                    new DataColumn(){ ColumnName="PayType_Desc",Caption="付款方式"},
                    new DataColumn(){ ColumnName="Customer_Type",Caption="顾客类型"},
                    new DataColumn(){ ColumnName="Name",Caption="会员姓名"},
                    new DataColumn(){ ColumnName="CardNo",Caption="会员卡号"},
                    new DataColumn(){ ColumnName="Operate_Date",Caption="收银日期"},
                    new DataColumn(){ ColumnName="Remark",Caption="备注"},
					new DataColumn(){ ColumnName="Operator_Name",Caption="操作员"},
                    new DataColumn(){ ColumnName="Shop_Name",Caption="门店"}
				})
            {
                // Each export column is created fresh and, having no declared type, is string
                // typed. Its name must exist in the source table, because the row copy reads
                // dr[column.ColumnName].
                System.Data.DataColumn column1 = new DataColumn();
                column1.ColumnName = column.ColumnName;
                column1.DataType = column.DataType;
                column1.Caption = column.Caption;
                exportToDT.Columns.Add(column1);
            }
            foreach (DataRow dr in dt.Rows)
            {
                DataRow row = exportToDT.NewRow();

                foreach (DataColumn column in exportToDT.Columns)
                {
                    // Values are copied as they are, except Customer_Type, which is replaced by
                    // the converter's display text.
                    row[column.ColumnName] = dr[column.ColumnName];
                    if (column.ColumnName == "Customer_Type")
                    {
                        row[column.ColumnName] = PRINENOR.Modules.ObneVel.Core.Enums.ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(dr[column.ColumnName].ToString());
                    }
                }

                exportToDT.Rows.Add(row);
            }

            List<DataTable> list = new List<DataTable>();
            list.Add(exportToDT);
            ExcelHelper.ExportToExcel_AspNet(exportToDT.TableName, list, "");
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string customerType = this.ddlCustomerType.SelectedValue;
            // The tooltip placeholder left in the box counts as an empty keyword; the same holds
            // for the settle batch id below.
            string keywords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;
            string searchType = "1";
            string dateRule = this.ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();
            string dayAccountFlag = this.ddlDayAccountFlag.SelectedValue;
            string dayAccountID = this.txtDayAccountID.Text.Trim() == dayAccountID_ToolTip ? "" : this.txtDayAccountID.Text.Trim();
            string orderBy = this.ddlOrderBy.SelectedValue;

            // All filters travel in the URL, and issearch=1 sends Page_Load down the filtering
            // branch instead of the today-only default. Only the keyword is URL-encoded.
            string url = "customertype=" + customerType + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField
                + "&seachtype=" + searchType + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&orderby="
                + orderBy + "&dayaccountflag=" + dayAccountFlag + "&dayaccountid=" + dayAccountID + "&issearch=1";

            // The page size is carried over, so the result keeps the current paging.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // endResponse true ends this request; the new GET rebuilds the condition, the count
            // and the totals in Page_Load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }

        /// <summary>
        /// Dropdown changes apply immediately, through the same redirect as the search button.
        /// </summary>
        protected void ddlCustomerType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        protected void ddlOperateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        public void LoadCustomerTypeItems()
        {
            // The blank leading item sends an empty customertype. Each enum value then becomes an
            // item whose value is its number, matching the code Page_Load compares against.
            ddlCustomerType.Items.Add(new ListItem("顾客类型", ""));
            Array customerTypes = Enum.GetValues(typeof(PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge.CustomerType));
            ListItem li;
            foreach (int i in customerTypes)
            {
                li = new ListItem(PRINENOR.Modules.ObneVel.Core.Enums.ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(i.ToString()), i.ToString());
                ddlCustomerType.Items.Add(li);
            }
        }

        /// <summary>
        /// Hands the base page myRepeater, the control that Act renders for paging replies.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get
            {
                return myRepeater;
            }
        }
    }
}
