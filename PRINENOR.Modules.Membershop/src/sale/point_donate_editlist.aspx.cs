/*
 * Lists the current shop's point-donation records with filtering, paging, Excel export and
 * single-record reversal. On the first request Page_Load turns the query string into the base
 * page's SqlCondition and OrderBy. With no query string it uses today's records by the logged-in
 * employee. It then stores the total count in RdCnt. The rows themselves arrive through
 * Act("PageTo"), which calls LoadMainData and returns the repeater's rendered HTML. Search
 * controls never filter directly: btnSearch_Click packs them into a query string and redirects, so
 * Page_Load rebuilds the condition on the next request. Export and the "CX" reversal action work
 * from the same condition and selected ids.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using System.Globalization;

using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Sale;

using PRINENOR.Utils;


namespace PRINENOR.Modules.Membershop.sale
{
    /// <summary>
    /// 积分赠送
    /// </summary>
    public partial class point_donate_editlist : BasePage_EditList_Pager_NoFresh
    {
        #region ----查询变量----
        /// <summary>
        /// Business object shared by the count in Page_Load, the paged load, the export and the
        /// reversal.
        /// </summary>
        PointDonate donate = new PointDonate();

        private void Page_Load(object sender, EventArgs e)
        {
            // Filters are built only on the first request; postbacks and Act calls reuse the
            // SqlCondition and OrderBy set here.
            if (!Page.IsPostBack)
            {
                LoadDonateTypeItems();
                LoadOperators();

                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;

                // Every condition starts with the shop restriction, so every later clause is
                // appended with a leading " AND".
                SqlCondition = "Shop_Code='" + ShopCode + "'";
                OrderBy = "RID DESC";

                // A request without "issearch" is a plain visit and gets the default filter.
                // btnSearch_Click always adds issearch=1, so its redirects take the else branch.
                if (Request.QueryString["issearch"] == null)
                {
                    // The invariant culture gives "yyyy-MM-dd" (for example "2024-03-05") for both
                    // the text box and the SQL literal, whatever the server locale.
                    txtBeginDate.Text = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "' AND Operator_Code='" + EmployeeID + "'";

                    IfSearch = true;

                    //选中默认的操作员
                    try
                    {
                        // Setting SelectedValue to a code not in the list throws; the empty catch
                        // lets the page load anyway when the employee is not among the shop's
                        // operators.
                        ddlOperators.ClearSelection();
                        ddlOperators.SelectedValue = EmployeeID;
                    }
                    catch { }
                }
                else
                {
                    var operatorCode = Request.QueryString["operator"];
                    if (!string.IsNullOrEmpty(operatorCode))
                    {
                        // Quotes in the code are doubled, so the value stays inside its SQL
                        // literal.
                        SqlCondition += " AND Operator_Code='" + EscapeSqlLiteral(operatorCode) + "'";

                        IfSearch = true;

                        //选中对应的操作员
                        try
                        {
                            ddlOperators.ClearSelection();
                            ddlOperators.SelectedValue = operatorCode;
                        }
                        catch { }

                    }

                    //赠送类型
                    var donateType = context.GetIntFromQueryString("donatetype");
                    // -1 is taken to mean that no donate type was given, and then no type clause
                    // is added.
                    if (donateType != -1)
                    {
                        SqlCondition += " AND Donate_Type='" + donateType + "'";
                        IfSearch = true;

                        try
                        {
                            ddlDonateType.ClearSelection();
                            // FindByValue returns null for a value not in the list, and the
                            // resulting exception is swallowed so the page still loads.
                            ddlDonateType.Items.FindByValue(donateType.ToString()).Selected = true;
                        }
                        catch { }
                    }


                    //搜索
                    var keywords = Request.QueryString["keywords"];
                    var searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // Both a keyword and a field are needed. A blank keyword (btnSearch_Click
                    // turns the tooltip hint into "") skips this whole clause.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        // The " AND" is appended before the field is chosen. An unknown field then
                        // throws out of Page_Load, because nothing here catches it.
                        SqlCondition += " AND";

                        txtKeyWords.Text = keywords;

                        #region 关键字搜索类型
                        var fieldName = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Field codes map to columns: "1" is [Name], "2" is CardNo, "3" is
                            // Operator_Name and "4" is BizNo.
                            if (searchField == "1")
                            {
                                fieldName = "[Name]";
                            }
                            else if (searchField == "2")
                            {
                                fieldName = "CardNo";
                            }
                            else if (searchField == "3")
                            {
                                fieldName = "Operator_Name";
                            }
                            else if (searchField == "4")
                            {
                                fieldName = "BizNo";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }
                        SqlCondition += " " + fieldName;
                        var searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // Type "1" is a contains match and "2" an exact match, and a missing type
                        // defaults to contains. For example, keywords "A01" in field "2" with type
                        // "1" adds " AND CardNo LIKE '%A01%'".
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                            {
                                SqlCondition += " LIKE '%" + EscapeSqlLiteral(keywords) + "%'";
                            }
                            else if (searchType == "2")
                            {
                                SqlCondition += " ='" + EscapeSqlLiteral(keywords) + "'";
                            }
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + EscapeSqlLiteral(keywords) + "%'";
                        }
                        #endregion

                        try
                        {
                            ddlSearchField.ClearSelection();
                            // Restores the chosen search field in the dropdown so the form shows
                            // the active filter.
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        IfSearch = true;
                    }


                    var beginDate = Request.QueryString["begindate"];
                    // The begin date is used only when DataValidator.IsDateTime accepts it. It is
                    // then appended as received and echoed back into the text box.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;

                        IfSearch = true;
                    }

                    var endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        var dtEnd = DateTime.Parse(endDate);
                        // The upper bound is the day after the end date and is exclusive. End date
                        // "2024-03-05" gives "Operate_Date<'2024-03-06'", so times during March 5
                        // are included.
                        var endDateNow = dtEnd.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Operate_Date<'" + endDateNow + "'";
                        txtEndDate.Text = endDate;

                        IfSearch = true;
                    }


                    // The date rule only restores the dropdown selection; it adds nothing to
                    // SqlCondition.
                    var dateRule = context.GetStringFromQueryString("daterule");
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


                // RdCnt gets the total count of matching rows over the whole condition, not just
                // one page.
                RdCnt = donate.GetDataListCnt(SqlCondition);
            }
        }


        /// <summary>
        /// Loads one page of PageSize rows and binds both the repeater and the pager. On an
        /// exception it puts the message into result and returns false, so Act skips rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            #region 排序
            var tempOrderBy = OrderBy;
            // On SQL2000 the sort goes through cast(RID as int) to get numeric order; other
            // versions sort RID directly. Any OrderBy other than these two passes through
            // unchanged.
            if (tempOrderBy == "RID ASC")
            {
                tempOrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
            }
            else if (tempOrderBy == "RID DESC")
            {
                tempOrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
            }
            #endregion

            try
            {
                var ds = donate.GetDataList(currPage, PageSize, SqlCondition, tempOrderBy);

                BindDataAndPager(currPage, ds);

                return true;
            }
            catch (Exception e)
            {
                result = "绑定数据时发生异常：" + e.Message;
                return false;
            }
        }

        /// <summary>
        /// "PageTo" renders the requested page into result. Every other action expects customArg in
        /// the form "ids$text": for example "15$wrong amount" gives argument "15" and actArg "wrong
        /// amount".
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                var isSuccess = LoadMainData(int.Parse(pageIndex));
                if (!isSuccess)
                {
                    return;
                }

                result = new Utils.Control().RenderControl(rpMain);
                return;
            }


            // A customArg without '$' yields a one-element array, so index [1] throws
            // IndexOutOfRangeException.
            var actArg = customArg.Split('$')[1]; //参数
            var argument = customArg.Split('$')[0]; //选择项


            //如果没有选择项
            if (argument.Length == 0)
            {
                // With no selected ids, an error text is written and Response.End stops the
                // request before the switch.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            // Ids arrive comma-separated. "CX" accepts exactly one, so "3,7" is rejected with a
            // message.
            var ids = argument.Split(',');

            switch (actName)
            {
                case "CX":
                    {
                        #region 撤单
                        if (ids.Length > 1)
                        {
                            result = CreateServerActResult("每次只能选中一项进行处理！", false);
                            return;
                        }

                        try
                        {
                            var remark = "撤单原因：" + actArg;
                            var auditorCode = EmployeeID;
                            var auditorName = EmployeeName;

                            var clientPriority = "1";
                            var trueCXBizNo = string.Empty;
                            var errorInfo = string.Empty;
                            // A non-numeric id makes int.Parse throw, which the catch below
                            // reports as a failed reversal. The current employee is passed as both
                            // operator and auditor.
                            var isSuccess = donate.CXBill (int.Parse(argument), EmployeeID, EmployeeName,
                                auditorCode, auditorName, ShopCode, remark, clientPriority, SystemConfig, out trueCXBizNo, out errorInfo);

                            if (!isSuccess)
                            {
                                result = CreateServerActResult("撤单失败：" + errorInfo, false);
                                return;
                            }
                            else
                            {
                                // On success the new reversal bill number from trueCXBizNo is
                                // returned to the client together with the message.
                                result = CreateServerActResult("撤单成功！", true, trueCXBizNo);
                                return;
                            }
                        }
                        catch (Exception e)
                        {
                            result = CreateServerActResult("撤单失败：" + e.Message, false);
                            return;
                        }
                        #endregion
                    }

                // Unknown action names leave result unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// Exports every row matching SqlCondition, with no paging, as nine captioned columns.
        /// Donate_Type codes are replaced by their display text before ExcelHelper writes the file.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            var tempOrderBy = OrderBy;
            var dt_all = donate.GetDataList(SqlCondition, tempOrderBy);

            var table = new DataTable();
            table.TableName = "积分赠送记录";

            var defaultColumns = new List<DataColumn>() { 
                    new DataColumn { ColumnName="Operate_Date",Caption="赠送时间" },
                    new DataColumn {ColumnName="BizNo",Caption="交易流水号" },
                    new DataColumn { ColumnName="Donate_Type",Caption="赠送类型"},
                    new DataColumn { ColumnName="Donate_Points",Caption="赠送积分"},
                    new DataColumn { ColumnName="Name",Caption="会员姓名"},
                    new DataColumn { ColumnName="CardNo",Caption="会员卡号"},
                    new DataColumn { ColumnName="Remark",Caption="备注"},
                    new DataColumn { ColumnName="Donate_BizNo",Caption="业务单号"},
                    new DataColumn { ColumnName="Operator_Name",Caption="操作员"}};

            foreach (var col in defaultColumns)
            {
                // The list entries set no DataType, so each copied column gets DataColumn's
                // default type, string.
                var tempColumn = new DataColumn();
                tempColumn.ColumnName = col.ColumnName;
                tempColumn.DataType = col.DataType;
                tempColumn.Caption = col.Caption;
                table.Columns.Add(tempColumn);
            }

            foreach (DataRow row in dt_all.Rows)
            {
                var newRow = table.NewRow();
                foreach (DataColumn col in table.Columns)
                {
                    // Columns are looked up by name, so each of the nine names must exist in the
                    // source rows or the indexer throws.
                    newRow[col.ColumnName] = row[col.ColumnName];

                    if (col.ColumnName == "Donate_Type")
                    {
                        // Overwrites the raw type code just copied with its display text.
                        newRow[col.ColumnName] = PointDonateTypeConverter.Convert_Value_ToText(row[col.ColumnName].ToString());
                    }
                }
                table.Rows.Add(newRow);
            }

            var list = new List<DataTable> { table };
            ExcelHelper.ExportToExcel_AspNet(table.TableName, list, "");


        }

        /// <summary>
        /// 查询
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {

            // Encodes the current search controls as a query string and redirects to this page.
            // The search type is fixed to "1", and only the keywords are URL-encoded.
            var operatorCode = ddlOperators.SelectedValue;
            var donateType = ddlDonateType.SelectedValue;
            // Text equal to keywords_ToolTip is the hint text shown in an empty box, so it counts
            // as no keyword.
            var keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            var searchField = ddlSearchField.SelectedValue;
            var searchType = "1";
            var dateRule = ddlDateRule.SelectedValue;
            var beginDate = txtBeginDate.Text.Trim();
            var endDate = txtEndDate.Text.Trim();
            var qs = "operator=" + operatorCode + "&donatetype=" + donateType + "&keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&seachtype=" + searchType + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";

            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                // Carries an existing pagesize over so that the page size survives the search
                // redirect.
                qs += "&pagesize=" + Request.QueryString["pagesize"];
            }


            // Passing true to Redirect ends the current response, so nothing after it runs.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qs, true);
        }



        /// <summary>
        /// 指定业务种类搜索
        /// </summary>
        protected void ddlDonateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the selection reruns the full search, so the new type applies at once
            // together with the other controls.
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 指定业务种类搜索
        /// </summary>
        protected void ddlOperateType_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 指定业务种类搜索
        /// </summary>
        protected void ddlOperators_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }


        #endregion ----查询变量----


        /// <summary>
        /// 加载赠送类型
        /// </summary>
        public void LoadDonateTypeItems()
        {
            // The leading item has value "", so the first, prompt entry adds no type filter after
            // a search.
            ddlDonateType.Items.Add(new ListItem("赠送类型", ""));
            var values = Enum.GetValues(typeof(PointDonateType));
            foreach (int value in values)
            {
                // Each enum value becomes an item whose value is its numeric text and whose label
                // comes from the converter, the same converter the export uses.
                var item = new ListItem(PointDonateTypeConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                ddlDonateType.Items.Add(item);
            }
        }


        /// <summary>
        /// Returns the reversal link only for free-donate rows that are not reversal bills
        /// themselves and are not canceled; all other rows get "". The comparisons use the enums'
        /// numeric text from ToString("d").
        /// </summary>
        protected string ShowCXIcon(string key, string bizNo, string billStatus, string billType, string donateType)
        {
            if (donateType != PointDonateType.FreeDonate.ToString("d"))
            {
                return "";
            }

            //已经过账的单已经被撤销，或是撤单的单据都不需要显示撤单按钮
            if (billType == BillType.CXBill.ToString("d") || billStatus == BillStatus.Canceled.ToString("d"))
            {
                return "";
            }

            return "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + bizNo + "');\"><img src=\"/admin/icons/undo.png\" alt=\"撤单\"/></a>";
        }

        private void LoadOperators()
        {
            // Only the current shop's operators are loaded, ordered by employee code.
            var ds = new Operator().GetOperators("Shop_Code='" + ShopCode + "'", "Employee_Code ASC");

            ddlOperators.DataSource = ds;
            ddlOperators.DataTextField = "Employee_Name";
            ddlOperators.DataValueField = "Employee_Code";
            ddlOperators.DataBind();
            // The prompt item is inserted after DataBind, because binding replaces the list's
            // items and would drop it.
            ddlOperators.Items.Insert(0, new ListItem(@"操作员", ""));
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubles single quotes, so "O'Neil" becomes "O''Neil" inside a literal. A null value
            // throws, so callers check for empty first.
            return value.Replace("'", "''");
        }


        #region -----基类抽像虚拟成员-----

        /// <summary>
        /// Gives the base page the repeater it binds each loaded page to.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
        #endregion
    }
}
