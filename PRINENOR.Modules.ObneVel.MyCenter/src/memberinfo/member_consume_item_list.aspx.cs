/*
 * Shows one member's consumed charge items as a paged list with totals and an Excel export. On the
 * first request, Page_Load turns query-string filters into a SQL WHERE fragment in SqlCondition,
 * counts the matching rows and stores the two totals in ViewState. Later page changes reach Act,
 * which calls LoadMainData with the same SqlCondition and returns the rendered repeater as result.
 * btnSearch_Click and the dropdown handlers never filter directly. They redirect to this page with
 * the filters in the query string, so Page_Load is the only place the condition is built.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using PRINENOR.Modules.ObneVel.MyCenter.WebBase;
using Enums = PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.MyCenter.memberinfo
{
	public class member_consume_item_list : BasePage_EditList_Pager_NoFresh
    {
        #region 控件声明

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected System.Web.UI.UpdatePanel UpdatePanel1;

        protected System.Web.UI.WebControls.DropDownList ddlChargeBizType;
        protected System.Web.UI.WebControls.DropDownList ddlCustomerType;       
        protected System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.Button btnSearch;

        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;//记录当前页码

        #endregion

        #region 私有变量声明

        /// <summary>
        /// One ChargeMaster per page instance; every count, total, page and export query in this
        /// page goes through it.
        /// </summary>
        ChargeMaster chargeBook = new ChargeMaster();
        /// <summary>
        /// Filled at the start of each Page_Load, and the request ends there if it is empty.
        /// </summary>
        private string memberID;

        #endregion

        #region 属性

        protected decimal TotalCharges
        {
            // Convert.ToDecimal returns 0 for a missing key, so the total reads as 0 until
            // Page_Load sets it on the first request; the value then travels in ViewState across
            // postbacks.
            get { return System.Convert.ToDecimal(ViewState["TotalCharges"]); }
            set { ViewState["TotalCharges"] = value; }
        }

        protected decimal TotalDiscountAmount
        {
            // Same ViewState pattern as TotalCharges; holds the discount sum from the same query.
            get { return System.Convert.ToDecimal(ViewState["TotalDiscountAmount"]); }
            set { ViewState["TotalDiscountAmount"] = value; }
        }

        #endregion

        #region Page生命期的各事件

        #region Page_Load()
        private void Page_Load(object sender, System.EventArgs e)
        {
            memberID = this.MemberID;
            // Response.End stops the request here, so nothing below runs without a member ID.
            if (String.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }
            if (!Page.IsPostBack)
            {
                LoadChargeBizTypeItems();
                LoadCustomerTypeItems();

                SaveCurrentPageIndex(hfCurrPage);
                this.IfSearch = false;

                // Every filter below is appended with AND to this member restriction; LoadMainData
                // and the export handler reuse the finished string instead of rebuilding it.
                SqlCondition = "MemberID='" + memberID + "' ";

                // Newest first. LoadMainData recognises exactly this string and 'RID ASC' when it
                // adds the SQL2000 cast.
                OrderBy = "RID DESC";

                // issearch is present only after a redirect from btnSearch_Click; a bare visit
                // gets the default filter and ignores any other query-string values.
                if (Request.QueryString["issearch"] == null)
                {
                    //无查询条件时，默认只检索当天的信息
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // Operate_Date >= today's date in yyyy-MM-dd form matches everything from
                    // midnight on, and the text box shows the same date so a later search keeps
                    // it.
                    SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else
                {
                    // A value of -1 is treated as no filter; any other integer is added as a
                    // quoted value.
                    int chargeBizType = context.GetIntFromQueryString("chargebiztype");
                    if (chargeBizType != -1)
                    {
                        SqlCondition += " AND Charge_Biz_Type='" + chargeBizType + "'";
                        this.IfSearch = true;
                        try
                        {
                            this.ddlChargeBizType.ClearSelection();
                            // FindByValue returns null for an unknown value, and the empty catch
                            // swallows the resulting NullReferenceException: the filter still
                            // applies but the dropdown shows no selection.
                            this.ddlChargeBizType.Items.FindByValue(chargeBizType.ToString()).Selected = true;
                        }
                        catch { }
                    }

                    int customerType = context.GetIntFromQueryString("customertype");
                    if (customerType != -1)
                    {
                        SqlCondition += " AND Customer_Type='" + customerType + "'";
                        this.IfSearch = true;
                        try
                        {
                            this.ddlCustomerType.ClearSelection();
                            this.ddlCustomerType.Items.FindByValue(customerType.ToString()).Selected = true;
                        }
                        catch { }
                    }

                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // Keyword search needs both a keyword and a field code; if either is missing,
                    // no text condition is added at all.
                    if (!String.IsNullOrEmpty(keywords) && !String.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";

                        txtKeyWords.Text = keywords;

                        string searchFieldStr = "";

                        if (!String.IsNullOrEmpty(searchField))
                        {
                            // Field codes map to columns: 1 to Item_Code, 2 to Item_Name, 3 to
                            // BizNo. Any other code throws, and nothing in Page_Load catches it.
                            if (searchField == "1")
                                searchFieldStr = "Item_Code";
                            else if (searchField == "2")
                                searchFieldStr = "Item_Name";
                            else if (searchField == "3")
                                searchFieldStr = "BizNo";
                            else
                                throw new Exception("未知的searchField:" + searchField);
                        }

                        SqlCondition += " " + searchFieldStr;

                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // With searchfield=2, keywords=abc and no searchtype, the condition gains
                        // AND Item_Name LIKE '%abc%'; searchtype=2 gives an exact match with =
                        // instead.
                        if (!String.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                                SqlCondition += " LIKE '%" + keywords + "%'";
                            else if (searchType == "2")
                                SqlCondition += " ='" + keywords + "'";
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + keywords + "%'";
                        }

                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        this.IfSearch = true;
                    }

                    string begindate = Request.QueryString["begindate"];
                    // The date is only checked with DataValidator.IsDateTime and is then inserted
                    // as typed; it also refills the text box for the next search.
                    if (!String.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        SqlCondition += " AND Operate_Date>='" + begindate + "'";
                        txtBeginDate.Text = begindate;
                        this.IfSearch = true;
                    }

                    string enddate = Request.QueryString["enddate"];
                    if (!String.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        DateTime endTemp = DateTime.Parse(enddate);
                        // The end date becomes an exclusive bound one day later: an end day of the
                        // 5th turns into Operate_Date < the 6th in yyyy-MM-dd form, so records at
                        // 23:59 on the 5th still match.
                        string enddateAdd1 = endTemp.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        SqlCondition += " AND Operate_Date<'" + enddateAdd1 + "'";
                        txtEndDate.Text = enddate;
                        this.IfSearch = true;
                    }

                    // daterule only restores the dropdown selection and adds nothing to
                    // SqlCondition.
                    string daterule = context.GetStringFromQueryString("daterule");
                    if (!String.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch { }
                    }

                    string dayAccountFlag = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountflag"]);
                    string dayAccountID = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountid"]);
                    // A settlement flag on its own filters by Settle_Account_Flag.
                    // Settle_Account_ID is added as well only when the flag equals the numeric
                    // SettleAccounted value and the ID parses as a long, and it goes in unquoted
                    // as a number.
                    if (!String.IsNullOrEmpty(dayAccountFlag))
                    {
                        SqlCondition += " AND Settle_Account_Flag='" + dayAccountFlag + "'";

                        this.IfSearch = true;

                        long dayAccountIDValue;
                        if (!String.IsNullOrEmpty(dayAccountID)
                            && dayAccountFlag == ((int)Enums.OperatorSettleAccountFlag.SettleAccounted).ToString("d")
                            && long.TryParse(dayAccountID, NumberStyles.Integer, CultureInfo.InvariantCulture, out dayAccountIDValue))
                        {
                            SqlCondition += " AND Settle_Account_ID=" + dayAccountIDValue.ToString(CultureInfo.InvariantCulture);
                        }
                    }

                }

                //计算出满足条件的记录数
                this.RdCnt = chargeBook.GetChargeItemDataListCnt(SqlCondition);

                //获取优惠后的消费总金额
                decimal totalCharges = 0.0M;
                decimal totalDiscountAmount = 0.0M;

                // Both sums use the same SqlCondition as the row count, so they are computed over
                // the filtered set rather than per page, and they are kept in ViewState for later
                // requests.
                chargeBook.GetChargeItemTotalCharges(SqlCondition, out totalCharges, out totalDiscountAmount);
                this.TotalCharges = totalCharges;
                this.TotalDiscountAmount = totalDiscountAmount;
            }
        }

        #endregion

        #region LoadMainData()

        /// <summary>
        /// Loads one page for the PageTo action. On SQL2000 the two RID orderings are rewritten to
        /// cast(RID as int) so sorting is numeric, and any other OrderBy passes through unchanged.
        /// A failure is caught, its message is put in result and false is returned, so Act sends
        /// the error text instead of rows.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                //检索出满足条件的当前页的记录
                string OrderBy = this.OrderBy;
                if (OrderBy == "RID ASC")
                {
                    OrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (OrderBy == "RID DESC")
                {
                    OrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }
                DataTable dt = chargeBook.GetChargeItemDataList(currPage, PageSize, SqlCondition, OrderBy);

                BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion

        #endregion

        #region 系统生成的一般Web Form Designer代码

        /// <summary>
        /// 处理各操作
        /// 此方法被在BasePage的Page_Load调用
        /// </summary>
        /// <param name="actName">操作名(删除、保存)</param>
        /// <param name="customArg">相应操作的参数(如果某操作需要参数,则用此参数传入)</param>
        /// <param name="pageIndex">记录的所处页的页码</param>
        override protected void Act(string actName, string customArg, string pageIndex)
        {
            //检索某页
            if (actName == "PageTo")
            {
                // pageIndex must be an integer; int.Parse throws otherwise and this method does
                // not catch it. When loading fails, result already holds the error text, so
                // returning leaves that text as the response.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                //设置响应内容
                this.result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }

            // Any other action expects customArg as ids$value. Without a '$' the [1] index throws,
            // and an empty ids part ends the request with an ERROR| message.
            string RID = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
        }

        protected void lbnExportToExcel_Click(System.Object sender, System.EventArgs e)
        {
            //检索出满足条件的全部记录
            string OrderBy = this.OrderBy;
            // Page 1 with Int32.MaxValue rows fetches every match in one call; OrderBy is used as
            // stored, without the SQL2000 cast that LoadMainData applies.
            DataTable dt = chargeBook.GetChargeItemDataList(1, Int32.MaxValue, SqlCondition, OrderBy);

            //填充数据源
            DataTable table = new DataTable();
            table.TableName = "消费项目明细记录";

            // These columns only name the exported fields and their captions; they serve as
            // templates and are copied into table below.
            List<DataColumn> dataColumnList = new List<DataColumn>();
            dataColumnList.Add(new DataColumn() { ColumnName = "Operate_Date", Caption = "消费日期" });
            dataColumnList.Add(new DataColumn() { ColumnName = "BizNo", Caption = "消费单号" });
            dataColumnList.Add(new DataColumn() { ColumnName = "Charge_Biz_Type", Caption = "消费方式" });
            dataColumnList.Add(new DataColumn() { ColumnName = "Item_Type", Caption = "项目类型" });
            dataColumnList.Add(new DataColumn() { ColumnName = "Item_Code", Caption = "项目代码" });
            dataColumnList.Add(new DataColumn() { ColumnName = "Item_Name", Caption = "项目名称" });
            dataColumnList.Add(new DataColumn() { ColumnName = "Unit", Caption = "单位" });
            dataColumnList.Add(new DataColumn() { ColumnName = "Price", Caption = "单价" });
            dataColumnList.Add(new DataColumn() { ColumnName = "Quantity", Caption = "数量" });
            dataColumnList.Add(new DataColumn() { ColumnName = "ItemDiscounts", Caption = "优惠金额" });
            dataColumnList.Add(new DataColumn() { ColumnName = "ItemCharges", Caption = "优惠后金额" });
            dataColumnList.Add(new DataColumn() { ColumnName = "Operator_Code", Caption = "操作员" });
            dataColumnList.Add(new DataColumn() { ColumnName = "Shop_Name", Caption = "门店" });

            foreach (DataColumn dc in dataColumnList)
            {
                DataColumn col = new DataColumn();
                col.ColumnName = dc.ColumnName;
                // The templates never set DataType, so each copy keeps DataColumn's default of
                // string and every exported cell is text.
                col.DataType = dc.DataType;
                col.Caption = dc.Caption;
                table.Columns.Add(col);
            }

            foreach (DataRow row in dt.Rows)
            {
                DataRow tableRow = table.NewRow();
                
                foreach (DataColumn col in table.Columns)
                {
                    // Each export column name must exist in the source table or the indexer
                    // throws; coded columns are then overwritten with their display text.
                    tableRow[col.ColumnName] = row[col.ColumnName];

                    if (col.ColumnName == "Charge_Biz_Type")
                    {
                        tableRow[col.ColumnName] = Enums.ConsumeChargeConverter.ChargeBizTypeConverter.Convert_Value_ToText(row[col.ColumnName].ToString());
                    }
                    else if (col.ColumnName == "Item_Type")
                    {
                        tableRow[col.ColumnName] = Enums.ChargeItemTypeConverter.Convert_Value_ToText(row[col.ColumnName].ToString());
                    }
                    else if (col.ColumnName == "Customer_Type")
                    {
                        tableRow[col.ColumnName] = Enums.ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(row[col.ColumnName].ToString());
                    }
                }
                table.Rows.Add(tableRow);
            }

            List<DataTable> list = new List<DataTable>();
            list.Add(table);

            // The single table is wrapped in a list, and its TableName is the name passed to the
            // helper.
            ExcelHelper.ExportToExcel_AspNet(table.TableName, list, "");
        }

        #region 搜索、排序

        /// <summary>
        /// 查询
        /// </summary>
        public void btnSearch_Click(System.Object sender, System.EventArgs e)
        {
            string chargeBizType = ddlChargeBizType.SelectedValue;
            string customerType = ddlCustomerType.SelectedValue;
            // Text equal to keywords_ToolTip counts as no keyword.
            string keyWords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;

            string searchType = "1";//暂时只有模糊查询
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            // Only keywords is URL-encoded; the other values are dropdown values or dates as
            // typed. issearch=1 tells Page_Load to read these values instead of applying the
            // default today filter.
            string urlQueryStr = "chargebiztype=" + chargeBizType + "&customertype=" + customerType + "&keywords=" + Server.UrlEncode(keyWords) + "&searchfield=" + searchField + "&seachtype=" + searchType + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";

            // pagesize is carried over from the current URL, so the redirect keeps the page size.
            if (!String.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                urlQueryStr += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Redirect with endResponse true stops this request, and the new GET rebuilds
            // SqlCondition from the query string.
            Response.Redirect(Request.CurrentExecutionFilePath + "?"
                + urlQueryStr, true);
        }

        /// <summary>
        /// Changing a dropdown runs the same redirect as the search button, so a selection takes
        /// effect at once.
        /// </summary>
        protected void ddlChargeBizType_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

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

        public void LoadChargeBizTypeItems()
        {
            // The first item carries an empty value as the no-filter choice; the rest are the enum
            // values with their display text, in Enum.GetValues order.
            ddlChargeBizType.Items.Add(new ListItem("消费方式", ""));

            Array values = Enum.GetValues(typeof(Enums.ConsumeCharge.ChargeBizType));

            foreach (int value in values)
            {
                ListItem li = new ListItem(Enums.ConsumeChargeConverter.ChargeBizTypeConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                ddlChargeBizType.Items.Add(li);
            }
        }

        public void LoadCustomerTypeItems()
        {
            // Same layout as LoadChargeBizTypeItems, for customer types.
            ddlCustomerType.Items.Add(new ListItem("顾客类型", ""));

            Array values = Enum.GetValues(typeof(Enums.ConsumeCharge.CustomerType));

            foreach (int value in values)
            {
                ListItem li = new ListItem(Enums.ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                ddlCustomerType.Items.Add(li);
            }
        }

        #endregion

        /// <summary>
        /// Hands the base class the repeater it binds and pages.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData { get { return myRepeater; } }

        #endregion
    }
}
