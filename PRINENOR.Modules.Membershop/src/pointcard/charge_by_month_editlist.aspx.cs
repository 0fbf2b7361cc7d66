/*
 * Lists fixed-consume point-card charge records for the current shop, with filters taken from
 * query-string values. On first load Page_Load fills the operator and point-card drop-downs and
 * then builds SqlCondition. With no issearch parameter it limits rows to today and the signed-in
 * employee; otherwise it appends one clause for each parameter present and restores the matching
 * control. The row count and charge total for that condition are computed once. Later paging
 * arrives through Act, which calls LoadMainData with the same SqlCondition, while btnSearch_Click
 * and the drop-down handlers turn the controls back into a query string and redirect, so each new
 * search starts again in Page_Load.
 */
using System;
using System.Collections.Generic;

using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.Controls;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.PointCard;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Business.PointCard;

namespace PRINENOR.Modules.Membershop.pointcard
{
    public partial class charge_by_month_editlist
        : PRINENOR.Modules.Membershop.WebBase.BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Sum of charges for the current filter, kept in ViewState so it outlasts postbacks such
        /// as paging without another query. It is set only on first load, and Convert.ToDecimal
        /// yields 0 when the entry is missing.
        /// </summary>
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

        /// <summary>
        /// One data-access object serves the count, the total, the paged list and the export, all
        /// of which use the same SqlCondition.
        /// </summary>
        private PointCardCharge charge = new PointCardCharge();
        
        #region [页面初始化]
        private void Page_Load(object sender, EventArgs e)
        {
            // Filter building runs only on the first request; postbacks skip all of it, so the
            // condition is not rebuilt here.
            if (!this.IsPostBack)
            {
                LoadPointCards();
                LoadOperators();
                this.SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = false;
                // Base clauses for every search: this shop only and fixed-consume cards only, with
                // the enum written as its numeric value through the "d" format.
                this.SqlCondition = "Shop_Code='" + this.ShopCode + "' AND PointCard_Type='" + PointCardType.FixedConsume.ToString("d") + "'";
                this.OrderBy = "RID DESC";
                // A missing issearch flag marks a plain visit, because btnSearch_Click always adds
                // issearch=1 to its redirect.
                if (Request.QueryString["issearch"] == null)
                {
                    // Default view is charges from the start of today by the signed-in employee.
                    // The invariant culture keeps the literal as yyyy-MM-dd whatever the server
                    // culture is.
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Charge_Date>='" + txtBeginDate.Text + "' AND Operator_Code='" + this.EmployeeID + "'";
                    this.IfSearch = true;
                    // Setting SelectedValue throws when the employee is not in the list; the empty
                    // catch leaves the placeholder selected while the SQL filter still applies.
                    try
                    {
                        ddlOperators.ClearSelection();
                        ddlOperators.SelectedValue = this.EmployeeID;
                    }
                    catch { }
                }
                else
                {
                    // Values quoted into SQL pass through FiltrateSqlInjectionCharacters and then
                    // EscapeSqlString.
                    string operatorCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["operator"]);
                    if (!string.IsNullOrEmpty(operatorCode))
                    {
                        this.SqlCondition += " AND Operator_Code='" + EscapeSqlString(operatorCode) + "'";
                        this.IfSearch = true;
                        try
                        {
                            ddlOperators.ClearSelection();
                            ddlOperators.SelectedValue = operatorCode;
                        }
                        catch { }
                    }
                    // A value of -1 is taken to mean that no point card was chosen, so the
                    // point-card clause is skipped.
                    int pointCardID = this.context.GetIntFromQueryString("pointcardid");
                    if (pointCardID != -1)
                    {
                        this.SqlCondition += " AND PointCard_ID='" + pointCardID.ToString() + "'";
                        this.IfSearch = true;
                        try
                        {
                            ddlPointCards.ClearSelection();
                            // FindByValue returns null for an ID that is not in the list, and the
                            // resulting exception is swallowed, so the list stays unselected.
                            ddlPointCards.Items.FindByValue(pointCardID.ToString()).Selected = true;
                        }
                        catch { }
                    }
                    string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // The keyword clause needs both a keyword and a field. It is built in pieces:
                    // " AND", then the column, then the comparison.
                    if (!string.IsNullOrEmpty(keyWords) && !string.IsNullOrEmpty(searchField))
                    {
                        this.SqlCondition += " AND";

                        this.txtKeyWords.Text = keyWords;

                        string searchFieldStr = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            #region [搜索域翻译]
                            // Maps the field code from ddlSearchField to a column. For example,
                            // searchfield=2 with keywords 123 and no searchtype appends " AND
                            // CardNo LIKE '%123%'". An unknown code throws and stops the page.
                            if (searchField == "1")
                            {
                                searchFieldStr = "[Name]";
                            }
                            else if (searchField == "2")
                            {
                                searchFieldStr = "CardNo";
                            }
                            else if (searchField == "3")
                            {
                                searchFieldStr = "PointCard_Name";
                            }
                            else if (searchField == "4")
                            {
                                searchFieldStr = "Operator_Name";
                            }
                            else if (searchField == "5")
                            {
                                searchFieldStr = "BizNo";
                            }
                            else if (searchField == "6")
                            {
                                searchFieldStr = "PayType_Name";
                            }
                            else if (searchField == "7")
                            {
                                searchFieldStr = "PointCard_Term";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchFieldStr);
                            }
                            #endregion
                        }
                        this.SqlCondition += " " + searchFieldStr;

                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // A searchtype of 1 gives a contains match and 2 an exact match; a missing
                        // searchtype falls back to contains.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                            {
                                this.SqlCondition += " LIKE '%" + EscapeSqlString(keyWords) + "%'";
                            }
                            else if (searchType == "2")
                            {
                                this.SqlCondition += " ='" + EscapeSqlString(keyWords) + "'";
                            }
                        }
                        else
                        {
                            this.SqlCondition += " LIKE '%" + EscapeSqlString(keyWords) + "%'";
                        }


                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        this.IfSearch = true;
                    }

                    // The begin date is used only when DataValidator.IsDateTime accepts it, and it
                    // is compared as a quoted literal against Charge_Date.
                    string beginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        this.SqlCondition += " AND Charge_Date>='" + EscapeSqlString(beginDate) + "'";
                        this.txtBeginDate.Text = beginDate;
                        this.IfSearch = true;
                    }


                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end date is turned into an exclusive bound on the following day, so
                        // the whole end day counts. An end date on the 31st becomes Charge_Date
                        // less than the 1st of the next month, which keeps charges made at 23:59
                        // on the 31st.
                        DateTime _endDate = System.DateTime.Parse(endDate);
                        string _next_date = _endDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Charge_Date<'" + _next_date + "'";
                        this.txtEndDate.Text = endDate;
                        this.IfSearch = true;
                    }


                    // The daterule value only restores the drop-down; it adds nothing to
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
                        {
                        }
                    }

                    string dayAccountFlag = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountflag"]);
                    string dayAccountID = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountid"]);
                    // The settle-account ID is added only when the flag equals the SettleAccounted
                    // value and the ID parses as an integer. It is then written unquoted as the
                    // parsed number.
                    if (!string.IsNullOrEmpty(dayAccountFlag))
                    {
                        this.SqlCondition += " AND Settle_Account_Flag='" + EscapeSqlString(dayAccountFlag) + "'";
                        this.IfSearch = true;

                        int settleAccountID;
                        if (int.TryParse(dayAccountID, out settleAccountID) && dayAccountFlag == OperatorSettleAccountFlag.SettleAccounted.ToString("d"))
                        {
                            this.SqlCondition += " AND Settle_Account_ID=" + settleAccountID.ToString();

                            this.txtDayAccountID.Text = dayAccountID;
                        }
                        try
                        {
                            ddlDayAccountFlag.ClearSelection();
                            ddlDayAccountFlag.Items.FindByValue(dayAccountFlag).Selected = true;
                        }
                        catch { }
                    }
                }

                // Count and total come from the finished condition and are computed on first load
                // only; GetTotalCharges returns its sum through the out parameter.
                this.RdCnt = charge.GetDataListCnt(this.SqlCondition);

                #region [充次总额]
                decimal totalCharges = 0.0M;
                charge.GetTotalCharges(this.SqlCondition, out totalCharges);
                this.TotalCharges = totalCharges;
                #endregion
            }
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // When the configured database is SQL Server 2000, ordering by RID is wrapped in
                // cast(RID as int) so it sorts as an integer. Any other OrderBy value passes
                // through unchanged.
                string _orderBy = this.OrderBy;
                if (_orderBy == "RID ASC")
                {
                    _orderBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (_orderBy == "RID DESC")
                {
                    _orderBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }

                // Fetches one page of PageSize rows and passes it to the base pager binder. Any
                // exception becomes a message in result and a false return, which Act uses to stop
                // before rendering.
                System.Data.DataTable dt = charge.GetDataList(currPage, PageSize, this.SqlCondition, _orderBy);
                this.BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region [Act]
        /// <summary>
        /// Handles asynchronous actions. PageTo rebinds the requested page and returns the rendered
        /// HTML of the repeater in result; other actions expect customArg in the form ids$state.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region PageTo
            if (actName == "PageTo")
            {
                // int.Parse needs a numeric pageIndex. When binding fails, result already holds
                // the error text, so it is returned as it is.
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                this.result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }
            #endregion

            // customArg must contain a '$', because element 1 of the split is read; the part
            // before it is a comma-separated ID list.
            string actionState = customArg.Split('$')[1];//提交状态值
            string ids = customArg.Split('$')[0];
            // An empty ID list writes an ERROR| message, and Response.End stops the request there.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] idArray = ids.Split(',');

            // The CX action accepts a single ID; selecting more than one returns a failure result.
            if (actName == "CX" && idArray.Length > 1)
            {
                result = CreateServerActResult("每次只能选中一项进行处理！", false);
                return;
            }
        }
        #endregion

        #region [导出到Excel]
        /// <summary>
        /// Exports every matching row without paging, using the current SqlCondition and OrderBy.
        /// Unlike LoadMainData, it does not rewrite OrderBy for SQL Server 2000.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string _orderBy = this.OrderBy;

            System.Data.DataTable dtSource = charge.GetDataList(this.SqlCondition, _orderBy);
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.TableName = "包月充次记录";

            // The column order and captions here fix the layout of the exported sheet.
            System.Collections.Generic.List<System.Data.DataColumn> columns = new System.Collections.Generic.List<System.Data.DataColumn>()
            {
                new System.Data.DataColumn(){ ColumnName = "Charge_Date", Caption = "充次时间" }
                , new System.Data.DataColumn(){ ColumnName = "BizNo", Caption = "交易流水号" }
                , new System.Data.DataColumn(){ ColumnName = "PointCard_Type", Caption = "计次卡类型" }
                , new System.Data.DataColumn(){ ColumnName = "PointCard_ID", Caption = "计次卡编号" }
                , new System.Data.DataColumn(){ ColumnName = "PointCard_Name", Caption = "计次卡名称" }
                , new System.Data.DataColumn(){ ColumnName = "PointCard_Term", Caption = "充次月份" }
                , new System.Data.DataColumn(){ ColumnName = "Pay_Amount", Caption = "金额" }
                , new System.Data.DataColumn(){ ColumnName = "PayType_Name", Caption = "支付方式" }
                , new System.Data.DataColumn(){ ColumnName = "CardNo", Caption = "会员卡号" }
                , new System.Data.DataColumn(){ ColumnName = "Name", Caption = "会员姓名" }
                , new System.Data.DataColumn(){ ColumnName = "Remark", Caption = "备注" }
                , new System.Data.DataColumn(){ ColumnName = "Operator_Name", Caption = "操作员" }
            };

            #region [添加columns到表中]
            // New columns are created because a DataColumn can belong to only one table. Only the
            // name, type and caption are copied, so each column keeps the default string type.
            foreach (System.Data.DataColumn column in columns)
            {
                System.Data.DataColumn _dc = new System.Data.DataColumn();
                _dc.ColumnName = column.ColumnName;
                _dc.DataType = column.DataType;
                _dc.Caption = column.Caption;
                dt.Columns.Add(_dc);
            }
            #endregion

            // Copies each source row by column name, so every export column must exist in the
            // source table. PointCard_Type is then replaced with its display text.
            foreach (System.Data.DataRow dr in dtSource.Rows)
            {
                System.Data.DataRow ndr = dt.NewRow();
                foreach (System.Data.DataColumn dcTemp in dt.Columns)
                {
                    ndr[dcTemp.ColumnName] = dr[dcTemp.ColumnName];

                    if (dcTemp.ColumnName == "PointCard_Type")
                    {
                        ndr[dcTemp.ColumnName] = PRINENOR.Modules.Membershop.Core.Enums.PointCard.PointCardTypeConverter.Convert_Value_ToText(dr[dcTemp.ColumnName].ToString());
                    }
                }
                dt.Rows.Add(ndr);
            }

            List<System.Data.DataTable> dataSource = new List<System.Data.DataTable>();
            dataSource.Add(dt);
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(dt.TableName, dataSource, "");
        }
        #endregion

        #region [搜索]
        /// <summary>
        /// 搜索
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string operatorCode = this.ddlOperators.SelectedValue;
            string pointCardID = this.ddlPointCards.SelectedValue;

            // Text equal to the tooltip hint counts as empty, so the hint itself is never searched
            // for.
            string keyWords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string searchType = "1";

            string dateRule = this.ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();

            string dayAccountFlag = this.ddlDayAccountFlag.SelectedValue;
            string dayAccountID = this.txtDayAccountID.Text.Trim() == dayAccountID_ToolTip ? "" : this.txtDayAccountID.Text.Trim();

            // Rebuilds the query string from the controls and redirects to this page, so the
            // issearch branch of Page_Load rebuilds the filter. Only the keywords are URL-encoded,
            // and pagesize is carried over from the current URL when present.
            string qs = "operator=" + operatorCode + "&pointcardid=" + pointCardID + "&keywords=" + Server.UrlEncode(keyWords) + "&searchfield=" + searchField + "&seachtype=" + searchType + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&dayaccountflag=" + dayAccountFlag + "&dayaccountid=" + dayAccountID + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                qs += "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qs, true);
        }
        #endregion

        #region [计次卡]
        protected void ddlPointCards_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the selected card runs a full search with all the current control values.
            btnSearch_Click(sender, e);
        }
        public void LoadPointCards()
        {
            this.ddlPointCards.Items.Clear();

            string sub_condition = " AND PointCard_Type='" + PointCardType.FixedConsume.ToString("d") + "'";
            // Only cards with Normal status and the fixed-consume type are offered, ordered by
            // type and then by ID.
            System.Data.DataTable dt = new PointCard().GetDataList("Status='" + PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Normal.ToString("d") + "'" + sub_condition, "PointCard_Type,PointCard_ID ASC");
            ddlPointCards.DataSource = dt;
            ddlPointCards.DataTextField = "PointCard_Name";
            ddlPointCards.DataValueField = "PointCard_ID";
            ddlPointCards.DataBind();

            // The placeholder has an empty value, which is what btnSearch_Click sends when no card
            // is chosen.
            this.ddlPointCards.Items.Insert(0, new System.Web.UI.WebControls.ListItem("==计次卡==", ""));
        }
        #endregion

        #region [操作员]
        protected void ddlOperators_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the operator runs a full search in the same way as the card list does.
            btnSearch_Click(sender, e);
        }
        /// <summary>
        /// 加载操作员列表
        /// </summary>
        private void LoadOperators()
        {
            // Operators of this shop, ordered by employee code. Each item value is the
            // Employee_Code that the Operator_Code filter compares against.
            System.Data.DataTable dt = new Operator().GetOperators("Shop_Code='" + this.ShopCode + "'", "Employee_Code ASC");
            ddlOperators.DataSource = dt;
            ddlOperators.DataTextField = "Employee_Name";
            ddlOperators.DataValueField = "Employee_Code";
            ddlOperators.DataBind();

            // The placeholder goes first with an empty value, so choosing it sends no operator
            // filter.
            this.ddlOperators.Items.Insert(0, new System.Web.UI.WebControls.ListItem("操作员", ""));
        }
        #endregion


        /// <summary>
        /// Gives the base pager the repeater that it binds pages to.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return rpMain; }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example,
        /// ab'c becomes ab''c. A null value is returned as null.
        /// </summary>
        private static string EscapeSqlString(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 显示撤销按钮
        /// </summary>
        protected string ShowCXIcon(string key, string bizNo, string billStatus, string billType)
        {
            // No undo link is shown for normal bills or for bills that are already canceled.
            // Otherwise the method returns an anchor that calls the page script scx with the key
            // and the business number.
            if (billType == BillType.NormalBill.ToString("d") || billStatus == BillStatus.Canceled.ToString("d"))
            {
                return "";
            }

            return "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + bizNo + "');\"><img src=\"/admin/icons/undo.png\" alt=\"撤单\"/></a>";
        }
    }
}
