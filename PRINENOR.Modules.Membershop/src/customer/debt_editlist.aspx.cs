/*
 * Lists a shop's customer debt records with paging, sums their consumed amount, lets staff settle
 * a record or undo its settlement one at a time, and exports the filtered list to Excel. Page_Load
 * builds SqlCondition and OrderBy once: with no issearch in the URL it defaults to unsettled
 * records from the past year, otherwise it applies keyword, date-range and settlement filters read
 * from the query string. It then stores the row count in RdCnt and the sum in TotalConsumeAmount.
 * Act serves AJAX paging through LoadMainData and the JZ and CXJZ actions, btnSearch_Click turns
 * the filters into a redirect that feeds the next Page_Load, and the export reuses the same
 * condition without paging.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Business.Customer;

namespace PRINENOR.Modules.Membershop.customer
{
    public class debt_editlist : BasePage_EditList_Pager_NoFresh
    {
        #region 控件
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlIsRepaied;
        protected System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        #endregion

        #region 属性
        /// <summary>
        /// Kept in ViewState so it lasts across postbacks; Convert.ToDecimal on a missing entry
        /// (null) gives 0.
        /// </summary>
        protected decimal TotalConsumeAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalConsumeAmount"]); }
            set { ViewState["TotalConsumeAmount"] = value; }
        }
        #endregion

        #region 私有变量
        /// <summary>
        /// Business object behind the count, the sum, the paging, the export and the settle and
        /// undo calls.
        /// </summary>
        private CustomerDebt debt = new CustomerDebt();
        #endregion

        #region 页面方法
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                LoadIsRepaiedItems();

                //保存当前页码于隐藏域：为后面AJAX操作时用
                SaveCurrentPageIndex(hfCurrPage);

                base.IfSearch = false;
                // The shop code always comes first, so every later filter is appended with " AND".
                base.SqlCondition = "Shop_Code='" + ShopCode + "'";
                base.OrderBy = "RID DESC";

                // With no issearch the defaults apply and any other filter values in the query
                // string are ignored.
                if (Request.QueryString["issearch"] == null)//不是从搜索页面返回,也不是提交搜索后刷新页面的
                {
                    string defaultRepaiedStatus = ((int)CustomerDebtIsRepaied.No).ToString("d");//默认只显示未结账的记录
                    // One year before today, written as yyyy-MM-dd with the invariant culture so
                    // the date literal does not depend on the server's culture settings.
                    txtBeginDate.Text = DateTime.Now.AddYears(-1).ToString("yyyy-MM-dd",CultureInfo.InvariantCulture);//默认显示近一年未结账的记录
                    SqlCondition += " AND Consume_Date>='" + txtBeginDate.Text + "' AND Is_Repaied='" + defaultRepaiedStatus+"'";
                    base.IfSearch = true;
                    //设置查询修改框
                    try
                    {
                        ddlIsRepaied.ClearSelection();
                        ddlIsRepaied.Items.FindByValue(defaultRepaiedStatus).Selected = true;
                    }
                    catch
                    { }
                }
                else
                {
                    //设置查询条件： 姓名/手机号/自编号
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // The keyword filter needs both keywords and searchfield; searchfield 1, 2 and
                    // 3 pick the column, and any other value throws an exception that ends the
                    // request.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        // The clause is built in pieces, e.g. " AND" + " Customer_Name" + " LIKE
                        // '%Li%'".
                        base.SqlCondition += " AND";
                        txtKeyWords.Text = keywords;
                        string sField = "";
                        if (!string.IsNullOrEmpty(searchField))
                            if (searchField == "1")
                                sField = "Customer_Name";
                            else if (searchField == "2")
                                sField = "MobileNo";
                            else if (searchField == "3")
                                sField = "Consume_BizNo";
                            else
                                throw new Exception("未知的searchField:" + searchField);
                        base.SqlCondition += " " + sField;

                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // An empty searchtype falls back to a LIKE match.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")//模糊查找
                                base.SqlCondition += " LIKE '%" + EscapeSqlLiteral(keywords) + "%'";
                            else if (searchType == "2")//精确查找
                                base.SqlCondition += " ='" + EscapeSqlLiteral(keywords) + "'";
                        }
                        else
                            base.SqlCondition += " LIKE '%" + EscapeSqlLiteral(keywords) + "%'";
                        //设置查询修改框
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch
                        { }
                        base.IfSearch = true;
                    }

                    //设置查询条件： 起止时间
                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is used only when DataValidator.IsDateTime accepts it, and it
                    // goes into the condition as written.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        base.SqlCondition += " AND Consume_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        base.IfSearch = true;
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime dtEndDate = DateTime.Parse(endDate);
                        string EthEndDate = dtEndDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);//不能直接在查询条件中使用当前结束时间，界面上的结束时间意思是：<=这个日期的最后时间  【最后时间的前提：消费日期数据库存储的都是00：00:00】
                        base.SqlCondition += " AND Consume_Date<'" + EthEndDate + "'";
                        txtEndDate.Text = endDate;
                        base.IfSearch = true;
                    }

                    // daterule only restores the drop-down selection; it adds nothing to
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
                    
                    //设置查询条件：账目状态
                    string isRepaied = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("isrepaied"));
                    // An empty isrepaied value leaves records of both settlement states in the
                    // list.
                    if (!string.IsNullOrEmpty(isRepaied))
                    {
                        base.SqlCondition += " AND Is_Repaied='" + EscapeSqlLiteral(isRepaied) + "'";
                        base.IfSearch = true;
                        try
                        {
                            ddlIsRepaied.ClearSelection();
                            ddlIsRepaied.Items.FindByValue(isRepaied).Selected = true;
                        }
                        catch
                        { }
                    }                    
                }

                // The count and the sum use the same final condition and are computed only here,
                // so after JZ or CXJZ they stay unchanged until the page loads again.
                RdCnt = debt.GetDataListCnt(SqlCondition);

                decimal totalConsumeAmount = 0.0M; 
                // The sum comes back through the out parameter and is kept in ViewState through
                // TotalConsumeAmount.
                debt.GetTotalConsumeAmount(SqlCondition, out totalConsumeAmount);
                TotalConsumeAmount = totalConsumeAmount;
            }
        }

        /// <summary>
        /// Fetches one page with the current condition and binds it, returning false with a message
        /// in result if anything throws.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = base.OrderBy;
                // Only the two RID orderings are rewritten, to the cast form on SQL2000; any other
                // OrderBy value passes through unchanged.
                if (orderBy == "RID ASC")
                    orderBy = DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                else if (orderBy == "RID DESC")
                    orderBy = DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable dt = debt.GetDataList(currPage, PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception Err)
            {
                this.result = "绑定数据时发生异常：" + Err.Message;
                return false;
            }
        }
        #endregion

        #region 公有方法

        /// <summary>
        /// Only PageTo is handled for paging, so RdCnt is never counted again here; other actions
        /// expect customArg shaped like "ids$value", e.g. "7$1" gives ids "7".
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")//翻页
            {
                if (!LoadMainData(int.Parse(pageIndex)))
                    return;
                PRINENOR.Utils.Control render = new PRINENOR.Utils.Control();
                this.result = render.RenderControl(rpMain);
            }
            else
            {
                // A customArg without a '$' makes Split('$')[1] throw an IndexOutOfRangeException.
                string chkVal = customArg.Split('$')[1];
                string ids = customArg.Split('$')[0];
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] arrIds = ids.Split(',');
                string strMsg = string.Empty;
                // JZ settles one record through debt.Repay with the current employee and time;
                // CreateServerActResult wraps the message together with a success flag.
                if (actName == "JZ")//结账
                {
                    if (arrIds.Length > 1)
                    {
                        this.result = CreateServerActResult("每次只能选中一项进行处理！", false);
                        return;
                    }
                    try
                    {
                        string msg = null;
                        // A non-numeric id makes int.Parse throw, which the catch below turns into
                        // a failure result.
                        if (!debt.Repay(int.Parse(ids), EmployeeID, EmployeeName, DateTime.Now))
                            this.result = CreateServerActResult("结账失败：" + msg, false);
                        else
                            this.result = CreateServerActResult("结账成功！", true);
                        return;
                    }
                    catch (Exception Err)
                    {
                        this.result = CreateServerActResult("结账失败：" + Err.Message, false);
                        return;
                    }
                }
                else if (actName == "CXJZ")//撤销结账
                {
                    if (arrIds.Length > 1)
                    {
                        this.result = CreateServerActResult("每次只能选中一项进行处理！", false);
                        return;
                    }
                    try
                    {
                        string msg = null;
                        if (!debt.CxRepay(int.Parse(ids), EmployeeID, EmployeeName, DateTime.Now))
                            this.result = CreateServerActResult("撤销结账失败：" + msg, false);
                        else
                            this.result = CreateServerActResult("撤销结账成功！", true);
                        return;
                    }
                    catch (Exception Err)
                    {
                        this.result = CreateServerActResult("撤销结账失败：" + Err.Message, false);
                        return;
                    }
                }
            }
        }
        #endregion

        #region 事件处理
        /// <summary>
        /// Exports every row matching the filters from Page_Load, with no paging, ordered by
        /// OrderBy as stored and without the SQL2000 cast mapping that LoadMainData applies.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = base.OrderBy;
            

            DataTable dt = debt.GetDataList(base.SqlCondition, orderBy);

            //显示为Excel
            DataTable newDataTable = new DataTable();
            newDataTable.TableName = "应收账款";
            // These columns set which source fields are exported and their captions; each column
            // name must exist in the fetched table, or row[c.ColumnName] throws an
            // ArgumentException.
            List<DataColumn> listOldColumn = new List<DataColumn>()
            {
                new DataColumn(){ColumnName="Customer_Name",Caption="欠账人姓名"},
                new DataColumn(){ColumnName="MobileNo",Caption="手机号"},
                new DataColumn(){ColumnName="Consume_Amount",Caption="欠账金额"},
                new DataColumn(){ColumnName="Consume_Date",Caption="记账时间"},
                new DataColumn(){ColumnName="Consume_Operator_Name",Caption="记账人"},
                new DataColumn(){ColumnName="Consume_BizNo",Caption="消费交易流水号"},
                new DataColumn(){ColumnName="Is_Repaied",Caption="是否已结账"},
                new DataColumn(){ColumnName="Repay_Date",Caption="结账时间"},
                new DataColumn(){ColumnName="Repay_Operator_Name",Caption="结账操作员"}
            };
            foreach (DataColumn c in listOldColumn)
            {
                DataColumn newColumn = new DataColumn();
                newColumn.ColumnName = c.ColumnName;
                // These columns have no type set, so DataType is string and amounts and dates are
                // copied as text.
                newColumn.DataType = c.DataType;
                newColumn.Caption = c.Caption;
                newDataTable.Columns.Add(newColumn);
            }

            foreach (DataRow row in dt.Rows)
            {
                DataRow newRow = newDataTable.NewRow();
                foreach (DataColumn c in newDataTable.Columns)
                {
                    newRow[c.ColumnName] = row[c.ColumnName];

                    // The stored Is_Repaied value is replaced by its display text, so the sheet
                    // shows words instead of enum numbers.
                    if (c.ColumnName == "Is_Repaied")
                        newRow[c.ColumnName] = CustomerDebtIsRepaiedConverter.Convert_Value_ToText(row[c.ColumnName].ToString());
                }
                newDataTable.Rows.Add(newRow);
            }

            List<DataTable> listSheetToAdd = new List<DataTable>();
            listSheetToAdd.Add(newDataTable);

            // The table name is passed as the name argument, together with a list holding a single
            // sheet.
            ExcelHelper.ExportToExcel_AspNet(newDataTable.TableName, listSheetToAdd, "");

        }

        /// <summary>
        /// Always sends searchtype 1, and sends issearch=1 so that Page_Load takes the filter
        /// branch instead of the defaults.
        /// </summary>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            string txtKeywordsVal = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();

            string searchFieldVal = ddlSearchField.SelectedValue;
            string searchTypeVal = "1";
            string ddlDateRuleVal = ddlDateRule.SelectedValue;
            string beginDateVal = txtBeginDate.Text.Trim();
            string endDateVal = txtEndDate.Text.Trim();
            string isRepaied = ddlIsRepaied.SelectedValue;

            // Only the keywords are URL-encoded; the date strings go in as typed, and Page_Load
            // checks them with DataValidator.IsDateTime before using them.
            string qryStrVal = "keywords=" + Server.UrlEncode(txtKeywordsVal) +
                             "&searchfield=" + searchFieldVal +
                             "&seachtype=" + searchTypeVal +
                             "&begindate=" + beginDateVal + "&enddate=" + endDateVal +
                             "&daterule=" + ddlDateRuleVal + "&isrepaied=" + isRepaied +
                             "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
                qryStrVal += "&pagesize=" + Request.QueryString["pagesize"];

            // Passing true ends the current response once the redirect is issued.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qryStrVal, true);
        }

        protected void ddlIsRepaied_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the settlement state runs the same redirect as the search button.
            btnSearch_Click(sender, e);
        }
        #endregion
        #region 数据加载
        public void LoadIsRepaiedItems()
        {
            // The first item has an empty value, which Page_Load treats as no settlement filter.
            ddlIsRepaied.Items.Add(new ListItem("是否已结账", ""));
            Array arr = Enum.GetValues(typeof(CustomerDebtIsRepaied));
            foreach (int i in arr)
            {
                ListItem item = new ListItem(CustomerDebtIsRepaiedConverter.Convert_Value_ToText(i.ToString()), i.ToString());
                ddlIsRepaied.Items.Add(item);
            }
        }
        #endregion
        #region 自定义函数

        private static string EscapeSqlLiteral(string value)
        {
            // Doubles each single quote so the value stays inside its quoted literal, e.g. O'Neil
            // becomes O''Neil; null is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

        protected string ShowSettleIcon(string key, string ConsumeBizNo, string isRepaied)
        {
            // Any value other than the number for CustomerDebtIsRepaied.Yes, including empty,
            // shows the settle link, while ShowCxSettleIcon shows its link only for exactly that
            // number, so each row gets exactly one of the two icons.
            if (isRepaied != ((int)CustomerDebtIsRepaied.Yes).ToString("d"))
                return "<a href=\"#\" onclick=\"javascript:settle('" + key + "','" + ConsumeBizNo + "');\"><img src=\"/admin/icons/settle.png\" alt=\"结账\"/></a>";
            return "";
        }

        protected string ShowCxSettleIcon(string key, string ConsumeBizNo, string isRepaied)
        {
            if (isRepaied == ((int)CustomerDebtIsRepaied.Yes).ToString("d"))
                return "<a href=\"#\" onclick=\"javascript:cxSettle('" + key + "','" + ConsumeBizNo + "');\"><img src=\"/admin/icons/cxsettle.png\" alt=\"撤销结账\"/></a>";
            return "";
        }
        #endregion
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
    }
}
