/*
 * Lists the current shop's charge-item donation records with paging, filters, single-record
 * revocation and Excel export. The search button and dropdowns redirect with the filters in the
 * query string. On the first request of that GET, Page_Load turns them into SqlCondition and
 * OrderBy and stores the matching row count and the total donated amount. LoadMainData, the export
 * and the count all reuse that condition. Act serves page changes by re-rendering the repeater,
 * and serves the revoke action through the same ChargeItemDonate instance.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Sale;
using PRINENOR.FX.Core.Config;
using System.Globalization;
using PRINENOR.FX.Log;
using PRINENOR.Modules.Membershop.Core.Business.Consume;

namespace PRINENOR.Modules.Membershop.goods
{
    public class chargeitem_donate_editlist : PRINENOR.Modules.Membershop.WebBase.BasePage_EditList_Pager_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected LinkButton lbnExportToExcel;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlOperators;
        protected DropDownList ddlDonateType;
        protected DropDownList ddlSearchField;
        protected TextBox txtKeyWords;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater rpMain;
        protected HiddenField hfCurrPage;
        protected DropDownList ddlCXReason;
        protected CheckBox ckbNotify;

        /// <summary>
        /// Single business object used for the count, the total, the page data, the export rows and
        /// revocation, so all of them share one data source.
        /// </summary>
        private ChargeItemDonate donate = new ChargeItemDonate();
        /// <summary>
        /// Kept in ViewState so the total computed on the first load survives postbacks, and
        /// Convert.ToDecimal turns a missing entry (null) into 0.
        /// </summary>
        protected decimal TotalDonateAmount
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalDonateAmount"]);
            }
            set
            {
                ViewState["TotalDonateAmount"] = value;
            }
        }

        private void Page_Load(object sender, EventArgs e)
        {
            // Filters are built only on the first GET; paging and export postbacks rely on the
            // SqlCondition and OrderBy set here.
            if (!Page.IsPostBack)
            {
                LoadDonateTypeItems();
                LoadOperators();
                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;
                // The shop clause always comes first, which lets every later filter simply start
                // with " AND".
                SqlCondition = "Shop_Code='" + ShopCode + "'";
                OrderBy = "RID DESC";
                // Without issearch, the default view shows records from today onward entered by
                // the logged-in employee.
                if (Request.QueryString["issearch"] == null)
                {
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "' AND Operator_Code='" + EmployeeID + "'";
                    IfSearch = true;
                    // Setting SelectedValue to a value not in the list throws, and the empty catch
                    // keeps the page loading with nothing selected.
                    try
                    {
                        ddlOperators.ClearSelection();
                        ddlOperators.SelectedValue = EmployeeID;
                    }
                    catch { }
                }
                else
                {
                    string operater = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["operator"]);
                    if (!string.IsNullOrEmpty(operater))
                    {
                        // Single quotes are doubled so the operator code stays inside the SQL
                        // string literal.
                        SqlCondition += " AND Operator_Code='" + operater.Replace("'", "''") + "'";
                        IfSearch = true;
                        try
                        {
                            ddlOperators.ClearSelection();
                            ddlOperators.SelectedValue = operater;
                        }
                        catch { }
                    }

                    int donateType = context.GetIntFromQueryString("donatetype");
                    // The code treats -1 as "no donate-type filter"; any other number becomes an
                    // equality clause.
                    if (donateType != -1)
                    {
                        SqlCondition += " AND Donate_Type='" + donateType + "'";
                        IfSearch = true;
                        try
                        {
                            ddlDonateType.ClearSelection();
                            // FindByValue returns null for an unlisted value, so the resulting
                            // NullReferenceException lands in the empty catch below.
                            ddlDonateType.Items.FindByValue(donateType.ToString()).Selected = true;
                        }
                        catch { }
                    }

                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // The keyword filter needs both keywords and a search field; either one alone
                    // adds nothing.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";
                        txtKeyWords.Text = keywords;
                        string field = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Maps the dropdown code to a column: 1 Item_Code, 2 Item_Name, 3
                            // [Name] (bracketed), 4 CardNo, 5 Operator_Name, 6 BizNo. Any other
                            // value throws and aborts the page load.
                            if (searchField == "1")
                            {
                                field = "Item_Code";
                            }
                            else if (searchField == "2")
                            {
                                field = "Item_Name";
                            }
                            else if (searchField == "3")
                            {
                                field = "[Name]";
                            }
                            else if (searchField == "4")
                            {
                                field = "CardNo";
                            }
                            else if (searchField == "5")
                            {
                                field = "Operator_Name";
                            }
                            else if (searchField == "6")
                            {
                                field = "BizNo";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }
                        SqlCondition += " " + field;
                        string keywordsLiteral = keywords.Replace("'", "''");
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // searchType "1" (or an absent searchtype) gives a contains match, LIKE
                        // '%kw%', and "2" gives an exact match. For example, keywords "ab" on
                        // field 4 yields " AND CardNo LIKE '%ab%'".
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                            {
                                SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                            }
                            else if (searchType == "2")//精确匹配
                            {
                                SqlCondition += " ='" + keywordsLiteral + "'";
                            }
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                        }

                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }
                        IfSearch = true;
                    }

                    //Note:传递开始日期与结束日期时，需要会匹配具体时间间隔中的数据
                    string staBeginDate = Request.QueryString["begindate"];
                    // The begin date is inclusive and is used only when DataValidator accepts it
                    // as a date-time.
                    if (!string.IsNullOrEmpty(staBeginDate) && DataValidator.IsDateTime(staBeginDate))
                    {
                        SqlCondition += " AND Operate_Date>='" + staBeginDate + "'";
                        txtBeginDate.Text = staBeginDate;
                        IfSearch = true;
                    }

                    string staEndDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(staEndDate) && DataValidator.IsDateTime(staEndDate))
                    {
                        // The end date becomes an exclusive bound at midnight of the next day, so
                        // the whole end day is kept. For example, an end date of day D yields
                        // Operate_Date < D+1, which still matches a record at 23:59 on D.
                        DateTime dt = DateTime.Parse(staEndDate);
                        string dtNextDay = dt.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Operate_Date<'" + dtNextDay + "'";
                        txtEndDate.Text = staEndDate;
                        IfSearch = true;
                    }

                    // daterule only restores the dropdown selection and adds no SQL condition.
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

                // Count and total are computed once, with the final condition, and must run after
                // every filter has been appended.
                RdCnt = donate.GetDonateItemDataListCnt(SqlCondition);
                decimal totalDonateAmount = new decimal(0.0);
                donate.GetTotalDonateAmount(SqlCondition, out totalDonateAmount);
                TotalDonateAmount = totalDonateAmount;
            }
        }

        /// <summary>
        /// Binds one page of rows to the repeater. It returns false and leaves an error message in
        /// result instead of throwing, so Act can stop before rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = OrderBy;
                // Only the two exact RID orderings are rewritten. On SQL2000 they sort by cast(RID
                // as int), and any other OrderBy value passes through unchanged.
                if (orderBy == "RID ASC")
                {
                    orderBy = DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (orderBy == "RID DESC")
                {
                    orderBy = DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }
                // PageSize and the pager binding come from the base page, and currPage is the page
                // number requested by the client.
                DataTable dt = donate.GetDonateItemDataList(currPage, PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception exp)
            {
                result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }
        }

        /// <summary>
        /// "PageTo" re-renders the repeater for pageIndex. Any other action expects customArg in
        /// the form "first$second", and only "CX" (revoke) is acted on.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")//切换到指定页码并重新绑定表格
            {
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                // The rendered repeater HTML is returned as the action result for the client to
                // swap in.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
            }
            else
            {
                // For example, "12$wrong item" gives returnValue "12" (the record id) and ids
                // "wrong item" (the reason text). A customArg without '$' makes index 1 throw.
                string ids = customArg.Split('$')[1];
                string returnValue = customArg.Split('$')[0];

                // An empty first part writes an ERROR reply and ends the response, so nothing
                // below runs.
                if (returnValue.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] idsArr = returnValue.Split(',');
                if (actName == "CX")//撤销
                {
                    // A comma-separated first part means several records, and revocation accepts
                    // exactly one.
                    if (idsArr.Length > 1)
                    {
                        result = CreateServerActResult("每次只能选中一项进行处理！", false);
                        return;
                    }
                    try
                    {
                        // The text after '$' is prefixed to form the cancellation reason stored
                        // with the revocation.
                        string cancelReason = "撤单原因：" + ids;
                        string maker = this.EmployeeID;
                        string makerName = this.EmployeeName;
                        string bizType = "1";
                        string createdBillNO = null;
                        string errorMsg = null;
                        // The current employee is passed as both operator and maker, with business
                        // type "1". A non-numeric id makes int.Parse throw, which the catch
                        // reports as a failure. On success the new bill number from CXBill is
                        // returned to the client.
                        if (!donate.CXBill(int.Parse(returnValue), this.EmployeeID, this.EmployeeName, maker, makerName, this.ShopCode,
                                                cancelReason, bizType, this.SystemConfig, out createdBillNO, out errorMsg))
                        {
                            result = CreateServerActResult("撤单失败：" + errorMsg, false);
                        }
                        else
                        {
                            result = CreateServerActResult("撤单成功！", true, createdBillNO);
                        }
                    }
                    catch (Exception exp)
                    {
                        result = CreateServerActResult("撤单失败：" + exp.Message, false);
                    }
                }
            }
        }

        /// <summary>
        /// Exports every row matching the current filter by requesting page 1 with int.MaxValue
        /// rows. OrderBy is used as stored, without the SQL2000 cast rewrite.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = OrderBy;
            DataTable dt = donate.GetDonateItemDataList(1, int.MaxValue, SqlCondition, orderBy);
            DataTable dtExport = new DataTable();

            dtExport.TableName = "商品赠送记录";
            // The template columns fix the order and captions of the sheet. Each copy keeps
            // DataColumn's default string type, so every exported value is stored as text.
            foreach (DataColumn dc in new DataColumn[]{
                new DataColumn(){ColumnName="Operate_Date",Caption="赠送时间"},
                new DataColumn(){ColumnName="BizNo",Caption="交易流水号"},
                new DataColumn(){ColumnName="Item_Type",Caption="项目类型"},
                new DataColumn(){ColumnName="Item_Code",Caption="项目编码"},
                new DataColumn(){ColumnName="Item_Name",Caption="项目名称"},
                new DataColumn(){ColumnName="Unit",Caption="单位"},
                new DataColumn(){ColumnName="Price",Caption="单价"},
                new DataColumn(){ColumnName="Quantity",Caption="数量"},
                new DataColumn(){ColumnName="Amount",Caption="金额"},
                new DataColumn(){ColumnName="CardNo",Caption="会员卡号"},
                new DataColumn(){ColumnName="Name",Caption="会员姓名"},
                new DataColumn(){ColumnName="Remark",Caption="备注"},
                new DataColumn(){ColumnName="Operator_Name",Caption="操作员"},
            })
            {
                DataColumn newDc = new DataColumn();
                newDc.ColumnName = dc.ColumnName;
                newDc.DataType = dc.DataType;
                newDc.Caption = dc.Caption;
                dtExport.Columns.Add(newDc);
            }
            foreach (DataRow sourceDr in dt.Rows)
            {
                DataRow targetDr = dtExport.NewRow();
                foreach (DataColumn targetDc in dtExport.Columns)
                {
                    // Each template column name must exist in the source table, otherwise the
                    // indexer throws and the export fails.
                    targetDr[targetDc.ColumnName] = sourceDr[targetDc.ColumnName];
                    if (targetDc.ColumnName == "Donate_Type")
                    {
                        targetDr[targetDc.ColumnName] = PRINENOR.Modules.Membershop.Core.Enums.ChargeItemDonateTypeConverter.Convert_Value_ToText(sourceDr[targetDc.ColumnName].ToString());
                    }
                    else if (targetDc.ColumnName == "Item_Type")
                    {
                        // Item_Type codes are turned into display text, while the other columns
                        // are copied as they are.
                        targetDr[targetDc.ColumnName] = PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemTypeConverter.Convert_Value_ToText(sourceDr[targetDc.ColumnName].ToString());
                    }

                }
                dtExport.Rows.Add(targetDr);
            }

            // Only one table is added, and its TableName also becomes the file title passed as the
            // first argument.
            List<DataTable> dtList = new List<DataTable>();//存储多张Datatable的集合，集合中的第一个对象名称[DataTable.TableName]将用于生成Excel表格的Sheet名称
            dtList.Add(dtExport);

            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(dtExport.TableName, dtList, "");//导出Execel
        }

        #region 搜索、排序及重置选项

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string operatorID = ddlOperators.SelectedValue;
            string donateType = ddlDonateType.SelectedValue;
            // The textbox's tooltip text counts as no keyword, so an untouched box does not
            // filter.
            string keyWords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            // Search type is fixed at "1", the contains match.
            string searchType = "1";
            string dateRule = ddlDateRule.SelectedValue;
            string staBeginDate = txtBeginDate.Text.Trim();
            string staEndDate = txtEndDate.Text.Trim();

            // Only the keywords are URL-encoded; the other values come from dropdown values and
            // the date boxes. issearch=1 makes Page_Load take the query-string branch.
            string urlQ = "operator=" + operatorID + "&donatetype=" + donateType + "&keywords=" + Server.UrlEncode(keyWords) + "&searchfield=" + searchField + "&seachtype=" + searchType +
                "&begindate=" + staBeginDate + "&enddate=" + staEndDate + "&daterule=" + dateRule + "&issearch=1";
            // The page size from the current URL is carried over so the redirect keeps it.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                urlQ += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Redirecting with endResponse true ends this request, and the new GET rebuilds the
            // filters from the URL.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + urlQ, true);
        }

        /// <summary>
        /// 赠送类型发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlDonateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the donate type reruns the search right away with all current inputs.
            btnSearch_Click(sender, e);
        }

        protected void ddlOperators_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the operator reruns the search the same way.
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// The first item has an empty value and means "all types". The other items use each enum
        /// value's number as value and its converted text as label.
        /// </summary>
        public void LoadDonateTypeItems()
        {
            ddlDonateType.Items.Add(new ListItem("赠送类型", ""));
            Array donateTypes = Enum.GetValues(typeof(ChargeItemDonateType));
            foreach (int p in donateTypes)
            {
                ListItem li = new ListItem(ChargeItemDonateTypeConverter.Convert_Value_ToText(p.ToString()), p.ToString());
                this.ddlDonateType.Items.Add(li);
            }
        }

        /// <summary>
        /// Lists the shop's operators ordered by employee code.
        /// </summary>
        private void LoadOperators()
        {
            DataTable dt = new Operator().GetOperators("Shop_Code='" + ShopCode + "'", "Employee_Code ASC");
            this.ddlOperators.DataSource = dt;
            this.ddlOperators.DataTextField = "Employee_Name";
            this.ddlOperators.DataValueField = "Employee_Code";
            this.ddlOperators.DataBind();
            // The empty-valued "all" item is inserted after DataBind, because binding would
            // otherwise replace the items.
            this.ddlOperators.Items.Insert(0, new ListItem("操作员", ""));
        }
        #endregion

        /// <summary>
        /// Hands the repeater to the base page so its shared paging and rendering code works on
        /// this grid.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }
    }
}
