/*
 * Lists the current shop's voucher donation records with paging, filters, Excel export and
 * single-record reversal. On a first request Page_Load fills the operator and donate-type
 * dropdowns, builds base.SqlCondition from the query string and stores the matching record count.
 * Without an issearch parameter, the condition defaults to today's records by the current
 * operator. The search button and dropdown changes never filter directly; they redirect to this
 * page with the filters in the query string, so every search runs through that first-request path.
 * Paging and reversal arrive through the overridden Act, and the export reuses the same condition
 * with no page limit.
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
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Sale;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.sale
{
    /// <summary>
    /// Paged list page whose controls are declared here as fields and bound by name to the markup.
    /// </summary>
    public class voucher_donate_editlist : BasePage_EditList_Pager_NoFresh
    {
        #region 控件声明
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlOperators;
        protected DropDownList ddlDonateType;
        protected DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater rpMain;
        protected HiddenField hfCurrPage;
        protected DropDownList ddlCXReason;
        #endregion

        #region 控件事件处理

        /// <summary>
        /// Single business object used for counting, listing, exporting and reversing records.
        /// </summary>
        VoucherDonate donate = new VoucherDonate();

        #endregion

        #region Form_Load
        /// <summary>
        /// Filters and the record count are built only when the request is not a postback.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                LoadDonateTypeItems();
                LoadOperators();

                #region 加载查询记录总数
                SaveCurrentPageIndex(hfCurrPage);
                // IfSearch starts false and becomes true each time a filter is added below.
                base.IfSearch = false;

                // Every query is limited to the current shop before any other filter is appended.
                base.SqlCondition = "Shop_Code='" + ShopCode + "'";

                // The default order is by RID, highest first.
                base.OrderBy = "RID DESC";

                //为空，默认加载
                if (Request.QueryString["issearch"] == null)
                {
                    //默认当天
                    txtBeginDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // Default view: records dated today or later by the current employee; the
                    // invariant culture keeps the date text in yyyy-MM-dd form whatever the server
                    // culture is.
                    base.SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'" + " AND Operator_Code='" + EmployeeID + "'";
                    base.IfSearch = true;
                    try
                    {
                        ddlOperators.ClearSelection();
                        // Setting SelectedValue to a value missing from the list can throw, so the
                        // selection is simply left empty in that case.
                        ddlOperators.SelectedValue = EmployeeID;
                    }
                    catch { }

                    //默认当前操作员


                }
                else
                {
                    string operatorCode = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["operator"]);
                    if (!string.IsNullOrEmpty(operatorCode))
                    {
                        // The operator code was passed through FiltrateSqlInjectionCharacters
                        // before being placed inside the quotes.
                        base.SqlCondition += " AND Operator_Code='" + operatorCode + "'";
                        base.IfSearch = true;
                        try
                        {
                            ddlOperators.ClearSelection();
                            ddlOperators.SelectedValue = operatorCode;
                        }
                        catch { }
                    }

                    int donateType = context.GetIntFromQueryString("donatetype");
                    // A value of -1 from GetIntFromQueryString is treated as no donate-type
                    // filter.
                    if (donateType != -1)
                    {
                        base.SqlCondition += " AND Donate_Type='" + donateType + "'";
                        base.IfSearch = true;
                        try
                        {
                            ddlDonateType.ClearSelection();
                            // FindByValue returns null for a value not in the list, and the
                            // resulting exception is swallowed.
                            ddlDonateType.Items.FindByValue(donateType.ToString()).Selected = true;
                        }
                        catch { }
                    }                 

                    string keywords = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    
                    // The keyword clause needs both a keyword and a field and is built in pieces;
                    // searchfield=4 with keywords=ABC and no searchtype gives " AND CardNo LIKE
                    // '%ABC%'".
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        base.SqlCondition += " AND";
                        txtKeyWords.Text = keywords;
                        
                        string searchInField = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            if (searchField == "1")
                            {
                                searchInField = "VoucherNo";
                            }
                            else if (searchField == "2")
                            {
                                searchInField = "Voucher_Name";
                            }
                            else if (searchField == "3")
                            {
                                // Name is bracketed so it is read as a column identifier.
                                searchInField = "[Name]";
                            }
                            else if (searchField == "4")
                            {
                                searchInField = "CardNo";
                            }
                            else if (searchField == "5")
                            {
                                searchInField = "Operator_Name";
                            }
                            else if (searchField == "6")
                            {
                                searchInField = "BizNo";
                            }
                            else
                            {
                                // An unknown field code throws, and nothing in Page_Load catches
                                // it.
                                throw (new Exception("未知的searchField:" + searchField));
                            }
                        }
                        base.SqlCondition += " " + searchInField;

                        string searchType = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // Search type 1 means contains and 2 means exact match; with no search
                        // type, contains is used.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                            {
                                base.SqlCondition += " LIKE '%" + keywords + "%'";
                            }
                            else if (searchType == "2")
                            {
                                base.SqlCondition += " ='" + keywords + "'";
                            }
                        }
                        else
                        {
                            base.SqlCondition += " LIKE '%" + keywords + "%'";
                        }
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }
                        
                        base.IfSearch = true;
                    }
                    

                    

                    //选择日期
                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is applied only when it is present and parses as a date.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        base.SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        base.IfSearch = true;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        //注需要加1天
                        DateTime popEndDate = DateTime.Parse(endDate);
                        // One day is added and compared with strict less-than, so an end date D
                        // matches everything before D+1, including a record at 23:59 on D.
                        DateTime popEndDate2 = popEndDate.AddDays(1);
                        string popEndDateSTR = popEndDate2.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        base.SqlCondition += " AND Operate_Date<'" + popEndDateSTR + "'";
                        txtEndDate.Text = endDate;
                        base.IfSearch = true;
                    }

                    // The date rule only restores the dropdown selection; it adds nothing to the
                    // condition.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                }
                #endregion

                // The count uses the finished condition, so it matches the rows the pager will
                // list.
                base.RdCnt = donate.GetDataListCnt(base.SqlCondition);
            }
        }
        #endregion

        #region 加载数据
        /// <summary>
        /// Returns false with the error text left in result when an exception occurs, so the caller
        /// can stop without overwriting it.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string OrderBy = base.OrderBy;
                if (OrderBy == "RID ASC")
                {
                    // On SQL2000, RID is cast to int so rows sort by numeric value; orders other
                    // than these two are passed on unchanged.
                    OrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (OrderBy == "RID DESC")
                {
                    OrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }
                // Fetches one page of rows using the page number, the page size and the condition
                // built in Page_Load.
                DataTable tb = donate.GetDataList(currPage, this.PageSize, base.SqlCondition, OrderBy);

                base.BindDataAndPager(currPage, tb);

                return true;
            }
            catch (Exception err)
            {
                result = "绑定数据时发生异常：" + err.Message;
                return false;
            }
        }
        #endregion

        #region 按钮操作
        /// <summary>
        /// PageTo is handled first using pageIndex; every other action expects customArg shaped as
        /// ids, then '$', then extra text.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                if (!LoadMainData(int.Parse(pageIndex))) return;

                // The reply for a page change is the rendered HTML of the repeater.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);

                return;
            }

            // Part 0 holds comma-separated IDs and part 1, stored in selPageIndex, becomes the
            // reversal reason; "15$wrong customer" gives ID 15 and remark "撤单原因：wrong customer".
            string selPageIndex = customArg.Split('$')[1];
            string strIDs = customArg.Split('$')[0];
            if (strIDs.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                // Ending the response stops the request, so an empty ID list never reaches the
                // actions below.
                Response.End();
            }

            string[] arrId = strIDs.Split(',');

            if (actName == "CX")
            {
                // Reversal handles exactly one record, so "15,16" is refused.
                if (arrId.Length > 1)
                {
                    result = CreateServerActResult("每次只能选中一项进行处理！", false);
                    return;
                }

                try
                {
                    string remark = "撤单原因：" + selPageIndex;
                    string operatorId = base.EmployeeID, operatorName = base.EmployeeName;
                    // The current employee is passed as both the employee pair and the operator
                    // pair, with the checker fixed at "1".
                    string checker = "1";
                    string invoice = null;string errInfo = null;

                    // int.Parse throws on a non-numeric ID, and the catch below reports that as a
                    // failed reversal.
                    bool accept = donate.CXBill(
                        int.Parse(strIDs),
                        base.EmployeeID, base.EmployeeName,
                        operatorId, operatorName,                   
                        base.ShopCode,
                        remark,
                        checker,
                        base.SystemConfig,
                        out invoice,
                        out errInfo);

                    if (!accept)
                    {
                        result = CreateServerActResult("撤单失败：" + errInfo, false);
                    }
                    else
                    {
                        // The invoice text returned by CXBill is sent to the client as the third
                        // argument.
                        result = CreateServerActResult("撤单成功！", true, invoice);
                    }
                }
                catch (Exception err)
                {
                    result = CreateServerActResult("撤单失败：" + err.Message, false);
                }


                return;

            }
        }
        #endregion
       

        #region 按钮点击事件处理
        /// <summary>
        /// 按条件导出到EXCEL
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string OrderBy = base.OrderBy;
            // Page 1 with int.MaxValue as page size returns every matching row, ordered by
            // base.OrderBy without the SQL2000 cast.
            DataTable tb = donate.GetDataList(1, int.MaxValue, base.SqlCondition, OrderBy);

            DataTable tbOut = new DataTable();
            tbOut.TableName = "代金券赠送记录";

            // This list sets which columns are exported, their order and their captions; each
            // source row must contain these column names.
            List<DataColumn> cols = new List<DataColumn>()
            {
                new DataColumn(){ColumnName="Operate_Date",Caption="赠送时间"},
                new DataColumn(){ColumnName="BizNo",Caption="交易流水号"},
                new DataColumn(){ColumnName="VoucherNo",Caption="代金券编号"},
                new DataColumn(){ColumnName="Voucher_Name",Caption="代金券名称"},
                new DataColumn(){ColumnName="Face_Value",Caption="代金券面值"},
                new DataColumn(){ColumnName="Customer_Type",Caption="顾客类型"},
                new DataColumn(){ColumnName="CardNo",Caption="会员卡号"},
                new DataColumn(){ColumnName="Name",Caption="会员姓名"},
                new DataColumn(){ColumnName="Remark",Caption="备注"},
                new DataColumn(){ColumnName="Operator_Name",Caption="操作员"}
                
            };
            foreach (var col in cols)
            {
                DataColumn dataCol = new DataColumn();
                dataCol.ColumnName = col.ColumnName;
                // The new columns take whatever type the template columns have, which is the
                // DataColumn default, because none was set above.
                dataCol.DataType = col.DataType;
                dataCol.Caption = col.Caption;
                tbOut.Columns.Add(dataCol);
            }

            foreach (DataRow dr in tb.Rows)
            {
                DataRow ndr = tbOut.NewRow();
                foreach (DataColumn col in tbOut.Columns)
                {
                    ndr[col.ColumnName] = dr[col.ColumnName];

                    if (col.ColumnName == "Donate_Type")
                    {
                        ndr[col.ColumnName] = VoucherDonateTypeConverter.Convert_Value_ToText(dr[col.ColumnName].ToString());
                    }
                    else if (col.ColumnName == "Customer_Type")
                    {
                        // Customer type codes are replaced with their display text before export.
                        ndr[col.ColumnName] = CustomerTypeConverter.Convert_Value_ToText(dr[col.ColumnName].ToString());
                    }
                }
                tbOut.Rows.Add(ndr);
            }


            List<DataTable> multTbs = new List<DataTable>();
            multTbs.Add(tbOut);
            // All rows go into a single table, and the table name is passed as the first argument.
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(tbOut.TableName, multTbs, "");
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            #region 准备查询

            string operatorCode = ddlOperators.SelectedValue;
            string donateType = ddlDonateType.SelectedValue;
            
            // A keyword equal to the placeholder tooltip counts as no keyword.
            string keywords = (txtKeyWords.Text.Trim() == keywords_ToolTip) ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string seachType = "1";
           
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            #endregion

            // Searching only builds the query string; the redirect below makes Page_Load apply the
            // filters, with issearch=1 turning off the default view and the keyword URL-encoded.
            string query = "operator=" + operatorCode + "&donatetype=" + donateType + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&seachtype=" + seachType + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";

            //同时更新每一页中的记录数
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                // A page size already in the URL is carried over so it survives the search.
                query += "&pagesize=" + Request.QueryString["pagesize"];
            }


            // Passing true ends the current request right after the redirect.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + query, true);
        }

        protected void ddlDonateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the donate type runs the search immediately.
            btnSearch_Click(sender, e);
        }

        protected void ddlOperators_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the operator also runs the search immediately.
            btnSearch_Click(sender, e);
        }
        #endregion

        #region 公共方法
        public void LoadDonateTypeItems()
        {
            // The first item has an empty value and acts as the "all types" choice.
            ddlDonateType.Items.Add(new ListItem("赠送类型", ""));
            Array arr = Enum.GetValues(typeof(PRINENOR.Modules.Membershop.Core.Enums.VoucherDonateType));
            foreach (int i in arr)
            {
                ListItem item = new ListItem(PRINENOR.Modules.Membershop.Core.Enums.VoucherDonateTypeConverter.Convert_Value_ToText(i.ToString()), i.ToString());
                ddlDonateType.Items.Add(item);
            }
        }

        private void LoadOperators()
        {
            PRINENOR.Modules.Membershop.Core.Business.Operator business = new PRINENOR.Modules.Membershop.Core.Business.Operator();
            // Only operators of the current shop are listed, sorted by employee code.
            DataTable tb = business.GetOperators("Shop_Code='" + ShopCode + "'",
             "Employee_Code ASC");
            ddlOperators.DataSource = tb;
            ddlOperators.DataTextField = "Employee_Name";
            ddlOperators.DataValueField = "Employee_Code";
            ddlOperators.DataBind();
            // The placeholder is inserted after DataBind because binding clears the existing
            // items.
            ddlOperators.Items.Insert(0, new ListItem("操作员", ""));
        }
        #endregion


        /// <summary>
        /// Lets the pager base class reach the repeater it binds rows into.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
    }
}
