/*
 * Lists the charge item detail rows of one shop, filtered by query-string parameters. On the first
 * GET, Page_Load fills the lookup dropdowns, builds SqlCondition and OrderBy, counts the rows and
 * stores the filtered totals in ViewState. btnSearch_Click and the dropdown handlers only redirect
 * with every filter written into the URL, so all filtering happens in Page_Load. Act then pages
 * with the same condition. The Excel export reads every matching row with that condition and
 * replaces the enum codes with their display text.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.FX.Log;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Enums;
using static PRINENOR.FX.Core.SystemInfo;

namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class charge_item_editlist : BasePage_EditList_Pager_NoFresh
    {

        /// <summary>
        /// ChargeMaster object behind the item count, the totals, the paged list and the export
        /// query.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.Business.Consume.ChargeMaster chargeBook = new PRINENOR.Modules.ObneVel.Core.Business.Consume.ChargeMaster();

        #region 绑定控件
        /// <summary>
        /// Kept in ViewState so that totals computed once on the first load survive postbacks. With
        /// no stored entry, Convert.ToDecimal(null) yields 0.
        /// </summary>
        protected decimal TotalCharges
        {
            get { return Convert.ToDecimal(this.ViewState["TotalCharges"]); }
            set { this.ViewState["TotalCharges"] = value; }
        }

        /// <summary>
        /// Same ViewState pattern as TotalCharges, holding the summed discount amount.
        /// </summary>
        protected decimal TotalDiscountAmount
        {
            get { return Convert.ToDecimal(this.ViewState["TotalDiscountAmount"]); }
            set { this.ViewState["TotalDiscountAmount"] = value; }
        }
        #endregion

        #region 加载数据
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                //加载筛选项的下拉列表值
                LoadChargeBizTypeItems();
                // Both dropdowns are filled before the query string is read, because the selection
                // code below looks items up by value.
                LoadCustomerTypeItems();

                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;
                // The shop filter comes first, so every later clause is appended with a leading
                // AND.
                SqlCondition = "Shop_Code='" + ShopCode + "'";
                // Default order; LoadMainData recognises this exact text when it adjusts the order
                // for SQL2000.
                OrderBy = "RID ASC";

                // Without issearch the request is a first visit and shows only items from the
                // start of today: txtBeginDate gets today's date as yyyy-MM-dd, and Operate_Date
                // is compared against that midnight.
                if (Request.QueryString["issearch"] == null)
                {
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    //收银方式
                    int chargeBizType = context.GetIntFromQueryString("chargebiztype");
                    // A value of -1 is treated as no filter; chargebiztype=2 adds " AND
                    // Charge_Biz_Type='2'".
                    if (chargeBizType != -1)
                    {
                        SqlCondition += " AND Charge_Biz_Type='" + chargeBizType.ToString() + "'";
                        IfSearch = true;

                        //在下拉列表中选中对应的选项
                        try
                        {
                            ddlChargeBizType.ClearSelection();
                            // FindByValue returns null for a value that is not listed. The
                            // resulting NullReferenceException is swallowed, so the filter still
                            // applies while the dropdown keeps its default.
                            ddlChargeBizType.Items.FindByValue(chargeBizType.ToString()).Selected = true;
                        }
                        catch { }
                    }

                    //顾客类型
                    int customerType = context.GetIntFromQueryString("customertype");
                    if (customerType != -1)
                    {
                        SqlCondition += " AND Customer_Type='" + customerType.ToString() + "'";
                        IfSearch = true;

                        //在下拉列表中选中对应的选项
                        try
                        {
                            ddlCustomerType.ClearSelection();
                            ddlCustomerType.Items.FindByValue(customerType.ToString()).Selected = true;
                        }
                        catch { }
                    }

                    //关键词和搜索字段
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword search needs both the keyword and the field; either one alone is
                    // ignored.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        // The clause is built in pieces: " AND", then the column, then the
                        // operator and literal. For example, searchfield=2 with keyword tea gives
                        // " AND Item_Name LIKE '%tea%'".
                        SqlCondition += " AND";
                        txtKeyWords.Text = keywords;
                        string fieldName = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Codes 1 to 8 choose the searched column.
                            if (searchField == "1")
                            {
                                fieldName = "Item_Code";
                            }
                            else if (searchField == "2")
                            {
                                fieldName = "Item_Name";
                            }
                            else if (searchField == "3")
                            {
                                fieldName = "[Name]";
                            }
                            else if (searchField == "4")
                            {
                                fieldName = "CardNo";
                            }
                            else if (searchField == "5")
                            {
                                fieldName = "Operator_Name";
                            }
                            else if (searchField == "6")
                            {
                                fieldName = "BizNo";
                            }
                            else if (searchField == "7")
                            {
                                fieldName = "Waiter_Code";
                            }
                            else if (searchField == "8")
                            {
                                fieldName = "Waiter_Name";
                            }
                            else
                            {
                                // A code outside 1 to 8 throws here, outside any try, so the first
                                // load fails instead of searching an unnamed column.
                                throw new Exception("未知的searchField:" + fieldName);
                            }
                        }
                        SqlCondition += " " + fieldName;
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // searchtype 1 means a contains match and 2 an exact match; with no
                        // searchtype, the contains match is used.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                            {
                                // Single quotes are doubled so the keyword stays inside the SQL
                                // literal, e.g. O'Hara becomes O''Hara.
                                SqlCondition += " LIKE '%" + keywords.Replace("'", "''") + "%'";
                            }
                            else if (searchType == "2")
                            {
                                SqlCondition += " ='" + keywords.Replace("'", "''") + "'";
                            }
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + keywords.Replace("'", "''") + "%'";
                        }

                        //在下拉列表中选中对应的选项
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        IfSearch = true;
                    }

                    //开始日期
                    string beginDate = Request.QueryString["begindate"];
                    // Only text that DataValidator accepts as a date is used. It is reparsed and
                    // written as yyyy-MM-dd HH:mm:ss with the invariant culture, so the SQL
                    // literal does not depend on the server culture.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        DateTime dtBeginDate = DateTime.Parse(beginDate);
                        SqlCondition += " AND Operate_Date>='" + dtBeginDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }

                    //结束日期
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime dtEnddate = DateTime.Parse(endDate);
                        // The end bound is exclusive on the following day. An end date of day D
                        // adds Operate_Date < D+1, which keeps rows from any time on day D.
                        string endDatePlusOne = dtEnddate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Operate_Date<'" + endDatePlusOne + "'";
                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }

                    //日期范围
                    string dateRule = context.GetStringFromQueryString("daterule");
                    // The date rule only restores the dropdown; it adds nothing to the condition.
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                    //日结标志
                    string dayAccountFlag = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountflag"]);
                    string dayAccountID = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountid"]);
                    if (!string.IsNullOrEmpty(dayAccountFlag))
                    {
                        SqlCondition += " AND Settle_Account_Flag='" + dayAccountFlag.Replace("'", "''") + "'";
                        IfSearch = true;

                        //日结批次ID
                        long dayAccountIDValue;
                        // The batch id filter applies only when the flag equals the numeric text
                        // of SettleAccounted and the id parses as a long. Otherwise only the flag
                        // is filtered.
                        if (!string.IsNullOrEmpty(dayAccountID) && long.TryParse(dayAccountID, out dayAccountIDValue) && dayAccountFlag == OperatorSettleAccountFlag.SettleAccounted.ToString("d"))
                        {
                            SqlCondition += " AND Settle_Account_ID="+dayAccountIDValue.ToString();
                            // The id is shown again in its textbox only when it was actually
                            // applied.
                            txtDayAccountID.Text = dayAccountID;
                        }
                        //在下拉列表中选中对应的选项
                        try
                        {
                            ddlDayAccountFlag.ClearSelection();
                            ddlDayAccountFlag.Items.FindByValue(dayAccountFlag).Selected = true;
                        }
                        catch { }
                    }
                    //排序方式
                    string orderBy = context.GetStringFromQueryString("orderby");
                    orderBy = SecurityHelper.FiltrateSqlInjectionCharacters(orderBy);
                    // Only values present in ddlOrderBy are accepted. A '|' separates column and
                    // direction, so a value such as RID|DESC becomes RID DESC.
                    if (!string.IsNullOrEmpty(orderBy) && ddlOrderBy.Items.FindByValue(orderBy) != null)
                    {
                        OrderBy = orderBy.Replace("|", " ");
                        //在下拉列表中将排序方式置为适当的选项

                        try
                        {
                            ddlOrderBy.ClearSelection();
                            ddlOrderBy.Items.FindByValue(orderBy).Selected = true;
                        }
                        catch { }
                    }

                }
                // The pager total comes from this single count; Act's paging does not recount.
                RdCnt = chargeBook.GetChargeItemDataListCnt(SqlCondition);

                #region 在界面上显示总储值及总赠送
                decimal TotalCharges = 0.0m;
                decimal TotalDiscountAmount = 0.0m;
                // The totals cover every matching row, not just the current page. The locals
                // shadow the properties, hence the this. prefix when storing them.
                chargeBook.GetChargeItemTotalCharges(SqlCondition, out TotalCharges, out TotalDiscountAmount);
                this.TotalCharges = TotalCharges;
                this.TotalDiscountAmount = TotalDiscountAmount;
                #endregion
            }
        }

        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = OrderBy;
                // On SQL2000, only the two default RID orders are cast to int for numeric
                // ordering. Any other order chosen in the dropdown is passed through unchanged.
                if (orderBy == "RID ASC")
                {
                    orderBy = (DBConfig.DBVersion == DBVersion.SQL2000) ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (orderBy == "RID DESC")
                {
                    orderBy = (DBConfig.DBVersion == DBVersion.SQL2000) ? "cast(RID as int) DESC" : "RID DESC";
                }
                // Fetches only the rows of currPage, PageSize rows per page, with the same
                // SqlCondition that produced RdCnt, so the list and the pager agree.
                DataTable dt = chargeBook.GetChargeItemDataList(currPage, PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception err)
            {
                // The error text becomes the reply, and false makes Act return before rendering.
                result = "绑定数据时发生异常：" + err.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Only PageTo produces a reply here: the repeater is bound for the requested page and
            // rendered to markup.
            if (actName == "PageTo")
            {
                if (!(LoadMainData(int.Parse(pageIndex))))
                {
                    return;
                }
                PRINENOR.Utils.Control ctlHelper = new PRINENOR.Utils.Control();
                result = ctlHelper.RenderControl(myRepeater);
                return;
            }
            // customArg has the form "ids$text"; "12$note" gives ids "12" and text "note". An
            // argument without '$' makes argArr[1] throw.
            string[] argArr = customArg.Split('$');

            string idsOnly = argArr[0];//操作项ID，多个ID之间用逗号存储，一般只有一个项
            string textOnly = argArr[1];//操作项对应的文本

            // An empty id list sends an ERROR reply, and Response.End stops the request.
            if (idsOnly.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] idsArr = idsOnly.Split(',');
        }
        #endregion


        #region 其它功能
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            //获取数据集合
            string orderBy = OrderBy;
            // Page 1 with int.MaxValue as the page size returns every matching row. OrderBy is
            // used as stored, without the SQL2000 cast that LoadMainData applies.
            DataTable dtMainData = chargeBook.GetChargeItemDataList(1, int.MaxValue, SqlCondition, orderBy);
            //生成新的数据集合 - 避免在原表上修改
            DataTable newDataTable = new DataTable();
            //生成一个数据集合表名
            newDataTable.TableName = "收银项目明细记录";

            //将列头加入新数据集合
            List<DataColumn> columnHeaderList = new List<DataColumn>();
            // The list fixes the export's column order and captions. Each ColumnName must exist in
            // the source table, because the copy loop reads row[dc.ColumnName] and throws for a
            // missing column.
            columnHeaderList.Add(new DataColumn() { ColumnName = "BizNo", Caption = "收银单号" });
            columnHeaderList.Add(new DataColumn() { ColumnName = "Charge_Biz_Type", Caption = "收银方式" });
            columnHeaderList.Add(new DataColumn() { ColumnName = "Item_Type", Caption = "项目类型" });
            columnHeaderList.Add(new DataColumn() { ColumnName = "Item_Code", Caption = "项目代码" });
            columnHeaderList.Add(new DataColumn() { ColumnName = "Item_Name", Caption = "项目名称" });
            columnHeaderList.Add(new DataColumn() { ColumnName = "Unit", Caption = "单位" });
            columnHeaderList.Add(new DataColumn() { ColumnName = "Price", Caption = "单价" });
            columnHeaderList.Add(new DataColumn() { ColumnName = "Quantity", Caption = "数量" });
            columnHeaderList.Add(new DataColumn() { ColumnName = "ItemDiscounts", Caption = "优惠金额" });
            columnHeaderList.Add(new DataColumn() { ColumnName = "ItemCharges", Caption = "优惠后金额" });
            columnHeaderList.Add(new DataColumn() { ColumnName = "Customer_Type", Caption = "顾客类型" });
            columnHeaderList.Add(new DataColumn() { ColumnName = "Name", Caption = "会员姓名" });
            columnHeaderList.Add(new DataColumn() { ColumnName = "CardNo", Caption = "会员卡号" });
            columnHeaderList.Add(new DataColumn() { ColumnName = "Operate_Date", Caption = "收银日期" });
            columnHeaderList.Add(new DataColumn() { ColumnName = "Remark", Caption = "备注" });
            columnHeaderList.Add(new DataColumn() { ColumnName = "Operator_Name", Caption = "操作员" });
            columnHeaderList.Add(new DataColumn() { ColumnName = "Shop_Name", Caption = "门店" });
            foreach (var columnHeader in columnHeaderList)
            {
                DataColumn dataColumn = new DataColumn();
                dataColumn.ColumnName = columnHeader.ColumnName;
                // A DataColumn created without a type is typed string, so every export column is
                // string typed.
                dataColumn.DataType = columnHeader.DataType;
                dataColumn.Caption = columnHeader.Caption;
                newDataTable.Columns.Add(dataColumn);
            }

            foreach (DataRow row in dtMainData.Rows)
            {
                var newRow = newDataTable.NewRow();
                foreach (DataColumn dc in newDataTable.Columns)
                {
                    // The raw value is copied first; the three code columns are then overwritten
                    // with display text from their converters.
                    newRow[dc.ColumnName] = row[dc.ColumnName];
                    if (dc.ColumnName == "Charge_Biz_Type")
                    {
                        newRow[dc.ColumnName] = ConsumeChargeConverter.ChargeBizTypeConverter.Convert_Value_ToText(row[dc.ColumnName].ToString());
                    }
                    else if (dc.ColumnName == "Item_Type")
                    {
                        newRow[dc.ColumnName] = ChargeItemTypeConverter.Convert_Value_ToText(row[dc.ColumnName].ToString());
                    }
                    else if (dc.ColumnName == "Customer_Type")
                    {
                        newRow[dc.ColumnName] = ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(row[dc.ColumnName].ToString());
                    }
                }
                newDataTable.Rows.Add(newRow);
            }
            List<DataTable> list = new List<DataTable>();
            list.Add(newDataTable);
            //导出到excel
            ExcelHelper.ExportToExcel_AspNet(newDataTable.TableName, list, "");
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string chargeBizType = ddlChargeBizType.SelectedValue;
            string customerType = ddlCustomerType.SelectedValue;
            // The tooltip placeholder left in the box counts as an empty keyword; the same rule
            // applies to the settle batch id below.
            string decorateKeywords = (txtKeyWords.Text.Trim() == keywords_ToolTip) ? "" : txtKeyWords.Text.Trim();
            string keywords = decorateKeywords;
            string searchField = ddlSearchField.SelectedValue;
            string searchType = "1";
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            string dayAccountFlag = ddlDayAccountFlag.SelectedValue;
            string dayAccountID = (txtDayAccountID.Text.Trim() == dayAccountID_ToolTip) ? "" : txtDayAccountID.Text.Trim();
            string orderBy = ddlOrderBy.SelectedValue;

            // Every filter goes into the URL, and issearch=1 makes Page_Load take the filtering
            // branch instead of the today-only default. Only the keyword is URL-encoded; the other
            // values are passed as entered.
            string url = "chargebiztype=" + chargeBizType +
                "&customertype=" + customerType +
                "&keywords=" + Server.UrlEncode(keywords) +
                "&searchfield=" + searchField +
                "&seachtype=" + searchType +
                "&begindate=" + beginDate +
                "&enddate=" + endDate +
                "&daterule=" + dateRule +
                "&orderby=" + orderBy +
                "&dayaccountflag=" + dayAccountFlag +
                "&dayaccountid=" + dayAccountID +
                "&issearch=1";
            // The page size is carried over, so the result keeps the current paging.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // endResponse true stops this request; the new GET rebuilds the condition, the count
            // and the totals in Page_Load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }

        /// <summary>
        /// Changing a filter dropdown applies it at once, through the same redirect as the search
        /// button.
        /// </summary>
        protected void ddlChargeBizType_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }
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
            this.btnSearch_Click(sender, e);
        }

        public void LoadChargeBizTypeItems()
        {
            // The leading item has an empty value, so choosing it sends an empty chargebiztype.
            ddlChargeBizType.Items.Add(new ListItem("收银方式", ""));
            Array values = Enum.GetValues(typeof(ConsumeCharge.ChargeBizType));
            ListItem item = null;
            // The enum's values are iterated as int. Each becomes an item whose value is the
            // number and whose text comes from the converter, matching the codes Page_Load
            // compares against.
            foreach (int value in values)
            {
                item = new ListItem(ConsumeChargeConverter.ChargeBizTypeConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                ddlChargeBizType.Items.Add(item);
            }
        }

        public void LoadCustomerTypeItems()
        {
            // Same pattern as the biz type list: a blank leading item, then one item per
            // CustomerType value.
            ddlCustomerType.Items.Add(new ListItem("顾客类型", ""));
            Array values = Enum.GetValues(typeof(ConsumeCharge.CustomerType));
            ListItem item = null;
            foreach (int value in values)
            {
                item = new ListItem(ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                ddlCustomerType.Items.Add(item);
            }
        }

        /// <summary>
        /// Hands the base page myRepeater, the control that Act renders for paging replies.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }
        #endregion

        #region 对象生成及释放
        public charge_item_editlist()
        {
        }
        #endregion
    }

}
