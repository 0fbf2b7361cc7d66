/*
 * Lists the shop's wallet charge records with paging, filters, totals for charged and donated
 * amounts, an Excel export, and a cancel ("CX") action for one record. On the first GET, Page_Load
 * builds SqlCondition from the query string. It always starts from the shop and a charge type of
 * ChargeByOperator, and when there are no search parameters it shows today's records for the
 * signed-in operator. After building the filter it stores the row count and both totals. Act
 * serves "PageTo" paging through LoadMainData, and handles "CX" by calling CXBill on one selected
 * id. Search and dropdown changes redirect with a rebuilt query string, so Page_Load always
 * reconstructs the filter, and the export reads the same condition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using ChargeType = PRINENOR.Modules.Membershop.Core.Enums.WalletCharge.ChargeType;

using static PRINENOR.Modules.Membershop.Core.Enums.WalletChargeConverter;
namespace PRINENOR.Modules.Membershop.charge
{
    public partial class walletcharge_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Shared business object for the count, totals, paged and full listing, and cancellation
        /// calls.
        /// </summary>
        PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge charge = new PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge();

        #region 页面属性
        /// <summary>
        /// 总充值金额
        /// </summary>
        protected decimal TotalCharges
        {
            get
            {
                // Stored in ViewState because it is computed only on the first GET. It reads 0
                // until it has been set.
                return Convert.ToDecimal(ViewState["TotalCharges"]);
            }
            set
            {
                ViewState["TotalCharges"] = value;
            }
        }

        /// <summary>
        /// 总赠送金额
        /// </summary>
        protected decimal TotalDonates
        {
            get
            {
                // Same storage rule as TotalCharges: computed once on the first GET and 0 until
                // set.
                return Convert.ToDecimal(ViewState["TotalDonates"]);
            }
            set
            {
                ViewState["TotalDonates"] = value;
            }
        }

        #endregion

        #region 【基类中的可重写属性和方法】

        /// <summary>
        /// 获取列表数据所在的Reapter
        /// </summary>
        protected override Repeater RpMainData
        {
            // The base page binds and pages through this repeater.
            get { return rpMain; }
        }
        #endregion

        #region 页面事件处理函数

        private void Page_Load(object sender, System.EventArgs e)
        {
            //第一次打开页面
            if (!Page.IsPostBack)
            {
                // Both dropdowns must be filled before the query-string values below try to select
                // items in them.
                LoadChargeTypeItems();

                LoadOperators();

                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;

                // The charge type filter is written as the enum's integer value in quotes. By
                // default only operator charges are listed.
                SqlCondition = "Shop_Code='" + ShopCode + "' AND Charge_Type='" + (int)ChargeType.ChargeByOperator + "'";
                OrderBy = "RID DESC";
                //筛选参数处理
                if (Request.QueryString["issearch"] == null)
                {
                    //在未指定过滤条件的前提下，默认查询今日记录
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The default view is records from today onward, entered by the current
                    // employee.
                    SqlCondition += " AND Charge_Date>='" + txtBeginDate.Text + "' AND Operator_Code='" + base.EmployeeID + "'";
                    IfSearch = true;

                    try
                    {
                        this.ddlOperators.ClearSelection();
                        // Throws when the employee is missing from the operator list. The
                        // exception is swallowed and no item is selected.
                        this.ddlOperators.SelectedValue = base.EmployeeID;
                    }
                    catch { }
                }
                else
                {
                    //参数1：操作员
                    string operatorCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["operator"]);
                    if (!string.IsNullOrEmpty(operatorCode))
                    {
                        SqlCondition = SqlCondition + " AND Operator_Code='" + EscapeSqlLiteral(operatorCode) + "'";
                        IfSearch = true;
                        try
                        {
                            this.ddlOperators.ClearSelection();
                            this.ddlOperators.SelectedValue = operatorCode;
                        }
                        catch { }
                    }
                    //参数2：充值类型
                    string chargeType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["chargetype"]);
                    if (!string.IsNullOrEmpty(chargeType))
                    {
                        // Overrides the default type by text-replacing the exact fragment built
                        // above. If that fragment is ever written differently, this Replace finds
                        // nothing and the default type stays in force.
                        SqlCondition = SqlCondition.Replace("Charge_Type='" + (int)ChargeType.ChargeByOperator + "'", "Charge_Type='" + EscapeSqlLiteral(chargeType) + "'");
                        IfSearch = true;

                        try
                        {
                            this.ddlChargeType.ClearSelection();
                            this.ddlChargeType.SelectedValue = chargeType;
                        }
                        catch { }
                    }
                    //参数3：关键词
                    string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    //参数4：关键词字段
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword filter needs both the keyword and its field. Either one alone is
                    // ignored.
                    if (!string.IsNullOrEmpty(keyWords) && !string.IsNullOrEmpty(searchField))
                    {
                        // The clause is appended as " AND", then the column, then the match. For
                        // example, field 4 with "A1" gives " AND BizNo LIKE '%A1%'".
                        SqlCondition += " AND";

                        txtKeyWords.Text = keyWords;

                        string searchFieldName = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Codes 1 to 5 select a column, with 1 using the bracketed [Name]
                            // column. An unknown code throws and the page load fails.
                            if (searchField == "1")
                                searchFieldName = "[Name]";
                            else if (searchField == "2")
                                searchFieldName = "CardNo";
                            else if (searchField == "3")
                                searchFieldName = "Operator_Name";
                            else if (searchField == "4")
                                searchFieldName = "BizNo";
                            else if (searchField == "5")
                                searchFieldName = "PayType_Name";
                            else
                                throw new Exception("未知的searchField:" + searchField);
                        }

                        SqlCondition = SqlCondition + " " + searchFieldName;

                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // Type 1 (or no type given) matches anywhere in the column, and type 2
                        // needs an exact value.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")//模糊匹配
                                SqlCondition = SqlCondition + " LIKE '%" + EscapeSqlLiteral(keyWords) + "%'";
                            else if (searchType == "2")
                                SqlCondition = SqlCondition + " ='" + EscapeSqlLiteral(keyWords) + "'";
                        }
                        else
                        {
                            //默认模糊匹配
                            SqlCondition = SqlCondition + " LIKE '%" + EscapeSqlLiteral(keyWords) + "%'";
                        }

                        try
                        {
                            ddlSearchField.ClearSelection();
                            // FindByValue returns null for an unknown code. The exception is
                            // swallowed and the field dropdown stays unselected.
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        IfSearch = true;
                    }
                    //参数5：开始日期
                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is used only if it validates as a date. The accepted text
                    // goes into the SQL literal as given.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition = SqlCondition + " AND Charge_Date>='" + beginDate + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }
                    //参数5：结束日期
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime tempEndDate = DateTime.Parse(endDate);
                        // Moves the end date to the next day and uses <, so every record on the
                        // chosen end day is included whatever its time.
                        string newEndDate = tempEndDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition = SqlCondition + " AND Charge_Date<'" + newEndDate + "'";
                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }
                    //参数5：日期范围规则
                    string dateRule = context.GetStringFromQueryString("daterule");
                    // The date rule only restores the dropdown selection. It does not change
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
                    //参数7：对账状态
                    string daFlag = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountflag"]);
                    string dayAccountID = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountid"]);
                    // An empty flag means any reconciliation state, so no condition is added.
                    if (!string.IsNullOrEmpty(daFlag))
                    {
                        SqlCondition = SqlCondition + " AND Settle_Account_Flag='" + EscapeSqlLiteral(daFlag) + "'";

                        IfSearch = true;
                        //参数3：对账ID
                        int dayAccountIDValue;
                        // The settlement ID is applied only for the SettleAccounted flag and only
                        // if it parses as an int. It is then added unquoted.
                        if (!string.IsNullOrEmpty(dayAccountID) && daFlag == ((int)OperatorSettleAccountFlag.SettleAccounted).ToString("d") && int.TryParse(dayAccountID, out dayAccountIDValue))
                        {
                            SqlCondition = SqlCondition + " AND Settle_Account_ID=" + dayAccountIDValue;
                            this.txtDayAccountID.Text = dayAccountID;
                        }

                        try
                        {
                            this.ddlDayAccountFlag.ClearSelection();
                            this.ddlDayAccountFlag.Items.FindByValue(daFlag).Selected = true;
                        }
                        catch { }
                    }

                    //参数8：排序字段
                    string orderBy = context.GetStringFromQueryString("orderby");
                    orderBy = SecurityHelper.FiltrateSqlInjectionCharacters(orderBy);
                    // Only values present in the order dropdown are accepted. Their "|" separator
                    // becomes a space to form the ORDER BY text.
                    if (!string.IsNullOrEmpty(orderBy) && ddlOrderBy.Items.FindByValue(orderBy) != null)
                    {
                        OrderBy = orderBy.Replace("|", " ");
                        try
                        {
                            ddlOrderBy.ClearSelection();
                            ddlOrderBy.Items.FindByValue(orderBy).Selected = true;
                        }
                        catch { }
                    }
                }
                //绑定数据
                RdCnt = charge.GetDataListCnt(SqlCondition);
                decimal totalCharges = 0.0M;
                decimal totalDonates = 0.0M;
                // Both sums are returned through out parameters and kept in ViewState.
                charge.GetTotalCharges(SqlCondition, out totalCharges, out totalDonates);
                TotalCharges = totalCharges;
                TotalDonates = totalDonates;

            }
        }

        /// <summary>
        /// 加载绑定主区域表格数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string tempOrderBy = OrderBy;
                // Only the two RID orderings change. On SQL2000 they sort by RID cast to int, and
                // other orderings pass through unchanged.
                if (tempOrderBy == "RID ASC")
                {
                    tempOrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (tempOrderBy == "RID DESC")
                {
                    tempOrderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }

                DataTable dtb = charge.GetDataList(currPage, PageSize, SqlCondition, tempOrderBy);

                // Binds the page's rows and updates the pager using the base page's logic.
                BindDataAndPager(currPage, dtb);

                return true;
            }
            catch (Exception ex)
            {
                // A failure is reported through result, and Act then skips rendering.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 【基类中的可重写属性和方法】

        /// <summary>
        /// "PageTo" returns the rendered repeater for one page. Other actions expect customArg as
        /// ids$remark. Index [1] is read first, so a customArg without '$' throws before the
        /// empty-ids check.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {

            if (actName == "PageTo")
            {
                // A non-numeric pageIndex throws here.
                int currPage = int.Parse(pageIndex);
                bool blSuccess = LoadMainData(currPage);
                if (!blSuccess)
                {
                    return;
                }
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }

            string cxRemark = customArg.Split(new char[] { '$' })[1];   //CX的备注
            string ids = customArg.Split(new char[] { '$' })[0];       //CX的ID

            if (ids.Length == 0)
            {
                // An empty id list writes an ERROR line and ends the response.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] idList = ids.Split(new char[] { ',' });
            if (actName == "CX")
            {

                // Cancellation is limited to a single id. Multiple ids are answered with a failure
                // result and nothing is changed.
                if (idList.Length > 1)
                {
                    result = CreateServerActResult("每次只能选中一项进行处理！", false);
                    return;
                }


                try
                {
                    // The user's remark is filtered and prefixed with a fixed label before it is
                    // stored as the reason.
                    string cxReason = "撤单原因：" + SecurityHelper.FiltrateSqlInjectionCharacters(cxRemark);
                    // The action type is fixed at "1", and the signed-in employee is passed both
                    // as the operator and as the verifier.
                    string actType = "1";
                    string verifyOperatorId = base.EmployeeID;
                    string verifyOperatorName = base.EmployeeName;
                    string cxBizNo = null;
                    string cxChargeInfo = null;
                    // int.Parse throws on a non-numeric id, which the catch below reports as a
                    // failure. On success the new business number is returned to the client in the
                    // result.
                    if (!charge.CXBill(int.Parse(ids), base.EmployeeID, base.EmployeeName, verifyOperatorId, verifyOperatorName, ShopCode, cxReason, actType, SystemConfig, out cxBizNo, out cxChargeInfo))
                    {
                        result = CreateServerActResult("撤单失败：" + cxChargeInfo, false);
                    }
                    else
                    {
                        result = CreateServerActResult("撤单成功！", true, cxBizNo);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including a parse failure, becomes a failed result rather
                    // than an error page.
                    result = CreateServerActResult("撤单失败：" + ex.Message, false);
                }
            }
        }
        #endregion

        #region 页面事件

        protected void lbnExportToExcel_Click(object sender, System.EventArgs e)
        {
            string orderBy = OrderBy;
            // The export ignores paging and the SQL2000 RID cast, and returns all rows for the
            // stored condition and order.
            DataTable dtResult = charge.GetDataList(SqlCondition, orderBy);

            //导出
            var dtAllRows = new DataTable();
            dtAllRows.TableName = "充值记录";
            // Sets the sheet's columns and captions in order. No value conversion is applied, so
            // every field is copied exactly as stored.
            foreach (DataColumn columnInfo in new List<DataColumn>() {
                new DataColumn(){ ColumnName = "Charge_Date", Caption = "充值时间" },
                new DataColumn(){ ColumnName = "BizNo", Caption = "交易流水号" },
                new DataColumn(){ ColumnName = "CardNo",Caption = "会员卡号"},
                new DataColumn(){ ColumnName = "Name",Caption = "会员姓名"},
                new DataColumn(){ ColumnName = "Pay_Amount", Caption = "充值金额" },
                new DataColumn(){ ColumnName = "Donate_Amount",Caption = "赠送金额"},
                new DataColumn(){ ColumnName = "Charge_Amount", Caption = "充值合计" },
                new DataColumn(){ ColumnName = "PayType_Name", Caption = "支付方式" },
                new DataColumn(){ ColumnName = "Remark", Caption = "备注" },
                new DataColumn(){ ColumnName = "Operator_Name",Caption = "操作员"},
            })
            {
                DataColumn dc = new DataColumn();
                dc.ColumnName = columnInfo.ColumnName;
                dc.DataType = columnInfo.DataType;
                dc.Caption = columnInfo.Caption;
                dtAllRows.Columns.Add(dc);
            }


            foreach (DataRow drSrc in dtResult.Rows)
            {
                DataRow drDest = dtAllRows.NewRow();
                foreach (DataColumn dc in dtAllRows.Columns)
                {
                    // Each source row must have every listed column, or the indexer throws.
                    drDest[dc.ColumnName] = drSrc[dc.ColumnName];
                }
                dtAllRows.Rows.Add(drDest);
            }

            List<DataTable> dataTables = new List<DataTable>();
            dataTables.Add(dtAllRows);
            // The one table is passed to ExcelHelper under its TableName.
            ExcelHelper.ExportToExcel_AspNet(dtAllRows.TableName, dataTables, "");

        }

        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            //操作员
            string operatorCode = ddlOperators.SelectedValue;
            //充值类型
            string chargeType = ddlChargeType.SelectedValue;
            //关键词
            string keyWords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            //关键词字段
            string searchField = ddlSearchField.SelectedValue;
            //搜索式
            string searchType = "1";
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            //对账状态
            string daFlag = ddlDayAccountFlag.SelectedValue;
            string dayAccountID = txtDayAccountID.Text.Trim() == dayAccountID_ToolTip ? "" : txtDayAccountID.Text.Trim();
            //排序
            string orderBy = ddlOrderBy.SelectedValue;

            // Keywords are the only URL-encoded value. An empty chargetype value leaves the
            // default operator-charge filter in place after the redirect.
            string param = "operator=" + operatorCode + "&chargetype=" + chargeType + "&keywords=" + Server.UrlEncode(keyWords) + "&searchfield="
                + searchField + "&seachtype=" + searchType + "&begindate=" + beginDate + "&enddate="
                + endDate + "&daterule=" + dateRule + "&orderby=" + orderBy + "&dayaccountflag=" + daFlag + "&dayaccountid="
                + dayAccountID + "&issearch=1";
            // Keeps a page size from the current URL.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                param += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Ends this request. The redirected GET rebuilds the whole filter in Page_Load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + param, true);
        }

        /// <summary>
        /// Reruns the search so the new order goes through the query string.
        /// </summary>
        protected void ddlOrderBy_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// Reruns the search so the new charge type replaces the default filter.
        /// </summary>
        protected void ddlChargeType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// Reruns the search for the newly chosen operator.
        /// </summary>
        protected void ddlOperators_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// Doubles single quotes so the value stays inside a SQL string literal, for example a'b
        /// becomes a''b. Null passes through unchanged.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// The first item is blank, meaning the default operator-charge type. Then one item is
        /// added per enum value, with the converter's text as the label and the number as the
        /// value.
        /// </summary>
        public void LoadChargeTypeItems()
        {
            //充值类型下拉控件
            this.ddlChargeType.Items.Add(new ListItem("充值类型", ""));
            Array values = Enum.GetValues(typeof(ChargeType));
            ListItem li;
            // Each enum value is unboxed to int, which needs the enum's underlying type to be int.
            foreach (int value in values)
            {
                li = new ListItem(ChargeTypeConverter.Convert_Value_ToText(value.ToString()), value.ToString());
                this.ddlChargeType.Items.Add(li);
            }

        }

        /// <summary>
        /// 载入操作员列表
        /// </summary>
        private void LoadOperators()
        {
            Operator operatorBLL = new Operator();
            // Lists the shop's employees by code. The code is the item value that Operator_Code is
            // compared against.
            DataTable dtbOperator = operatorBLL.GetOperators("Shop_Code='" + ShopCode + "'", "Employee_Code ASC");
            this.ddlOperators.DataSource = dtbOperator;
            this.ddlOperators.DataTextField = "Employee_Name";
            this.ddlOperators.DataValueField = "Employee_Code";
            this.ddlOperators.DataBind();
            // The blank first item stands for all operators and produces an empty operator
            // parameter.
            this.ddlOperators.Items.Insert(0, new ListItem("操作员", ""));

        }
        #endregion

    }
}
