/*
 * Lists the current shop's point-card consume bills, with paging, column totals, an Excel export,
 * a search form and single-bill cancellation. On a first load, Page_Load builds base.SqlCondition
 * from the shop code, the biz type and the query-string filters, then stores the record count and
 * four totals. The search button turns the form into a query string and redirects, so every search
 * goes through that first-load path again. LoadMainData and the export read ChargeMaster rows with
 * the same condition and order. Act handles paging and cancellation requests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.PointCard;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Business;

namespace PRINENOR.Modules.Membershop.consume
{
    /// <summary>
    /// Uses SqlCondition, OrderBy, IfSearch, RdCnt, result and the binding helpers of its base
    /// class. All queries go through the shared chargeBook field.
    /// </summary>
    public class pointcard_chargebook_editlist :BasePage_EditList_Pager_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.DropDownList ddlDayAccountFlag;
        protected PRINENOR.Controls.TextBox txtDayAccountID;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        protected System.Web.UI.WebControls.DropDownList ddlCXReason;
        protected System.Web.UI.WebControls.CheckBox ckbNotify;

        /// <summary>
        /// 按积分获取总价格
        /// </summary>
        protected decimal TotalCosts
        {
            // Convert.ToDecimal(null) returns 0, so reading a total before it was stored gives 0,
            // not an exception.
            get { return Convert.ToDecimal(ViewState["TotalCosts"]); }
            set { ViewState["TotalCosts"] = value; }
        }
        /// <summary>
        /// 按积分获取总折扣
        /// </summary>
        protected decimal TotalDiscounts
        {
            get { return Convert.ToDecimal(ViewState["TotalDiscounts"]); }
            set { ViewState["TotalDiscounts"] = value; }
        }
        /// <summary>
        /// 总价格
        /// </summary>
        protected decimal TotalCharges
        {
            get { return Convert.ToDecimal(ViewState["TotalCharges"]); }
            set { ViewState["TotalCharges"] = value; }
        }
        /// <summary>
        /// 总支付金额
        /// </summary>
        protected decimal TotalPayAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalPayAmount"]); }
            set { ViewState["TotalPayAmount"] = value; }
        }

        /// <summary>
        /// Everything runs only on the first request. The condition and totals built here are not
        /// rebuilt on postbacks.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
                    if (!Page.IsPostBack)
                    {
                            //存储当前页码数
                            base.SaveCurrentPageIndex(hfCurrPage);
                            base.IfSearch = false;

                            // For example, shop code "S01" gives "Shop_Code='S01' AND
                            // Charge_Biz_Type='n'", where n is the numeric biz type the edit page
                            // stores.
                            base.SqlCondition = "Shop_Code='" + base.ShopCode + "' AND Charge_Biz_Type='" +
                                                          ((int)ConsumeCharge.ChargeBizType.PointCardConsumeCharge).ToString("d") + "'";
                            // LoadMainData may rewrite this default order for the database in use
                            // before querying.
                            base.OrderBy = "Charge_ID DESC";

                            #region 查询默认
                            // Without "issearch", the list is limited to today: the begin box
                            // shows today as yyyy-MM-dd, and Operate_Date must be on or after that
                            // date.
                            if (Request.QueryString["issearch"] == null)//如果查询条件为空，设置时间范围为当天
                            {
                                txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                base.SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                                base.IfSearch = true;
                            }
                            else 
                            {
                                #region 如果有查询条件，则采用查询参数
                                string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                                // A keyword filter is added only when both the keywords and the
                                // field are present. Otherwise only date and settlement filters
                                // apply.
                                if (!string.IsNullOrEmpty(keyWords) && !string.IsNullOrEmpty(searchField))
                                {
                                    // " AND", the column and the comparison are appended in
                                    // separate steps. An unknown searchField throws before the
                                    // column is added, which fails the page load.
                                    base.SqlCondition += " AND";
                                    txtKeyWords.Text = keyWords;

                                    string filed = "";
                                    if (!string.IsNullOrEmpty(searchField))
                                    {
                                        //1-会员姓名,2-卡号,3-操作员,4-业务单号,5-计次卡名称
                                        if (searchField == "1")
                                        {
                                            filed = "[Name]";
                                        }
                                        else if (searchField == "2")
                                        {
                                            filed = "CardNo";
                                        }
                                        else if (searchField == "3")
                                        {
                                            filed = "Operator_Name";
                                        }
                                        else if (searchField == "4")
                                        {
                                            filed = "BizNo";
                                        }
                                        else if (searchField == "5")
                                        {
                                            filed = "PointCard_Name";
                                        }
                                        else
                                        {
                                            throw new Exception("未知的searchField:" + searchField);
                                        }
                                    }

                                    // For example, searchfield "1" with keywords "Li" and no
                                    // searchtype appends " AND [Name] LIKE '%Li%'".
                                    base.SqlCondition += " " + filed;

                                    string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                                    if (!string.IsNullOrEmpty(searchType))
                                    {
                                        if (searchType == "1")//1-包含
                                        {
                                            // Apostrophes in the keywords are doubled inside the
                                            // SQL literal.
                                            base.SqlCondition += " LIKE '%" + keyWords.Replace("'", "''") + "%'";
                                        }
                                        else if (searchType == "2")//2-等于
                                        {
                                            base.SqlCondition += " ='" + keyWords.Replace("'", "''") + "'";
                                        }
                                    }
                                    else
                                    {
                                        // A missing searchtype falls back to "contains".
                                        base.SqlCondition += " LIKE '%" + keyWords.Replace("'", "''") + "%'";
                                    }
                                    #region 查询项
                                    try
                                    {
                                        this.ddlSearchField.ClearSelection();
                                        // FindByValue returns null for an unknown value. The
                                        // NullReferenceException that follows is swallowed,
                                        // leaving nothing selected.
                                        this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                                    }
                                    catch
                                    {
                                    }
                                    #endregion

                                    base.IfSearch = true;
                                }

                                string beginDate = Request.QueryString["begindate"];
                                // A begin date is added only when DataValidator accepts it as a
                                // date. It is then inserted as the given text.
                                if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                                {
                                    base.SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                                    txtBeginDate.Text = beginDate;
                                    base.IfSearch = true;
                                }

                                string endDate = Request.QueryString["enddate"];
                                if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                                {
                                    DateTime endDay = DateTime.Parse(endDate);
                                    // The end date becomes an exclusive next-day bound. For
                                    // example, an end date on the 9th gives Operate_Date < the
                                    // 10th, so bills from the whole 9th are kept.
                                    string accDay = endDay.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                                    base.SqlCondition += " AND Operate_Date<'" + accDay + "'";
                                    txtEndDate.Text = endDate;
                                    base.IfSearch = true;
                                }

                                #region 日期规则
                                // The date rule only restores the dropdown selection. It adds
                                // nothing to the SQL condition.
                                string dateRule = context.GetStringFromQueryString("daterule");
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
                                #endregion

                                #region 日结处理
                                string dayaccountflag = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountflag"]);
                                string dayaccountid = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountid"]);

                                // The settlement flag filters Settle_Account_Flag, the field the
                                // edit page sets to "not settled" on new bills.
                                if (!string.IsNullOrEmpty(dayaccountflag))
                                {
                                    base.SqlCondition += " AND Settle_Account_Flag='" + dayaccountflag.Replace("'", "''") + "'";
                                    base.IfSearch = true;

                                    //如果选择已结账并输入了日结单号
                                    int dayAccountIdValue;
                                    // A settlement number is applied only when the flag is
                                    // "settled" and the number parses as an int. That int is
                                    // appended without quotes.
                                    if (!string.IsNullOrEmpty(dayaccountid)
                                        && dayaccountflag == ((int)OperatorSettleAccountFlag.SettleAccounted).ToString("d")
                                        && int.TryParse(dayaccountid, out dayAccountIdValue))
                                    {
                                        base.SqlCondition += " AND Settle_Account_ID=" + dayAccountIdValue;
                                        txtDayAccountID.Text = dayaccountid;
                                    }

                                    try
                                    {
                                        this.ddlDayAccountFlag.ClearSelection();
                                        this.ddlDayAccountFlag.Items.FindByValue(dayaccountflag).Selected = true;
                                    }
                                    catch
                                    {
                                    }
                                }
                                #endregion

                                #endregion

                            }
                            #endregion

                            // The count is taken after all filters are added, so it matches the
                            // rows LoadMainData pages through.
                            base.RdCnt = chargeBook.GetDataListCnt(base.SqlCondition);

                            #region 获取合计值
                            // These locals share the property names, so the stores below need
                            // "this." to reach the ViewState properties.
                            decimal TotalCosts = 0;
                            decimal TotalDiscounts = 0;
                            decimal TotalCharges = 0;
                            decimal TotalPayAmount = 0;
                            // The four totals cover every matching row, not only the current page.
                            chargeBook.GetTotalCharges(base.SqlCondition, out TotalCosts, out TotalDiscounts, out TotalCharges, out TotalPayAmount);
                            this.TotalCosts = TotalCosts;
                            this.TotalDiscounts = TotalDiscounts;
                            this.TotalCharges = TotalCharges;
                            this.TotalPayAmount = TotalPayAmount;
                            #endregion
                    }
                }

        /// <summary>
        /// Reads one page with the stored condition and binds it. On failure it puts the message in
        /// result and returns false.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = base.OrderBy;
                if (orderBy == "Charge_ID ASC")
                {
                    // On SQL Server 2000, Charge_ID ordering goes through cast(... as int), so the
                    // order is numeric. Any other OrderBy value is passed unchanged.
                    orderBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(Charge_ID as int) ASC" : "Charge_ID ASC";
                }
                else if (orderBy == "Charge_ID DESC")
                {
                    orderBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(Charge_ID as int) DESC" : "Charge_ID DESC";
                }
                System.Data.DataTable dtResult = chargeBook.GetDataList(currPage, this.PageSize, base.SqlCondition, orderBy);
                base.BindDataAndPager(currPage, dtResult);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                // For paging, the repeater is rendered to HTML and returned through result. A
                // binding failure leaves the error text in result instead.
                if (!LoadMainData(int.Parse(pageIndex))) return;
                this.result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }

            // customArg must contain a '$'. For example, "123$wrong item" gives ids "123" and memo
            // "wrong item".
            string memo = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];

            // Empty ids produce a plain "ERROR|" reply, and Response.End stops the request.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] aIDList = ids.Split(',');

            #region 撤单-计次消费
            if (actName == "CX")//撤单操作仅限单条记录操作
            {
                // A list such as "12,13" is refused. Only a single bill number is cancelled.
                if (aIDList.Length > 1)
                {
                    this.result = base.CreateServerActResult("每次只能选中一项进行处理！", false);
                    return;
                }

                try
                {
                    //撤单原因
                    string backReason = "撤单原因：" + memo;
                    //操作员信息
                    string operatorCode = base.EmployeeID;
                    string operatorName = base.EmployeeName;
                    string safeRightPass = "1";//获取安全权限口令

                    //撤单业务单号、错误信息返回值
                    string bizNo = null;
                    string errorInfo = null;

                    PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge bizBLL = new PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge();
                    // int.Parse(ids) throws for a non-numeric id, and that exception lands in the
                    // catch below as a failure message.
                    if (!bizBLL.CXBill(
                       int.Parse(ids),//划次消费记录流水号 
                       base.EmployeeID, base.EmployeeName,//操作员
                       operatorCode, operatorName,//操作员
                       base.ShopCode, backReason, safeRightPass,//门店信息
                       base.SystemConfig, //系统配置
                       out bizNo, out errorInfo))
                    {
                        this.result = base.CreateServerActResult("撤单失败：" + errorInfo, false);
                    }
                    else
                    {
                        // The success result carries the business number that CXBill returns.
                        this.result = base.CreateServerActResult("撤单成功！", true, bizNo);
                    }
                }
                catch (Exception ex)
                {
                    this.result = base.CreateServerActResult("撤单失败：" + ex.Message, false);
                }
            }
            #endregion
        }

        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbnExportToExcel_Click(object sender, System.EventArgs e)
        {
            string orderBy = base.OrderBy;
            // The export uses the full condition and order without paging, so it contains every
            // matching bill.
            var dt = chargeBook.GetDataList(base.SqlCondition, orderBy);

            DataTable dtExcel = new DataTable();
            dtExcel.TableName = "划次消费记录";

            // These columns set both the export order and the captions. Each ColumnName must exist
            // in the query result, or the row copy below throws.
            List<DataColumn> colList = new List<DataColumn>
            {
                new DataColumn{ColumnName = "Operate_Date",Caption="消费时间"},
                new DataColumn{ColumnName = "BizNo",Caption="交易流水号"},
                new DataColumn{ColumnName = "PayType_Desc",Caption="支付方式",},
                new DataColumn{ColumnName = "PointCard_Name",Caption="计次卡名称"},
                new DataColumn{ColumnName = "PointCard_ConsumeQuantity",Caption="划次数量"},
                new DataColumn{ColumnName = "Charges",Caption="折后金额"},
                new DataColumn{ColumnName = "Name",Caption="会员姓名"},
                new DataColumn{ColumnName = "CardNo",Caption="会员卡号"},
                new DataColumn{ColumnName = "Remark",Caption="备注"},
                new DataColumn{ColumnName = "Operator_Name",Caption="操作员"},
            };

            for (int i = 0; i < colList.Count; i++)
            {
                DataColumn col = colList[i];

                // A fresh column is built from each template's name, type and caption.
                DataColumn newCol = new DataColumn();
                newCol.ColumnName = col.ColumnName;
                newCol.DataType = col.DataType;
                newCol.Caption = col.Caption;

                dtExcel.Columns.Add(newCol);
            }

            foreach (DataRow row in dt.Rows)
            {
                DataRow newRow = dtExcel.NewRow();
                foreach (DataColumn col in dtExcel.Columns)
                {
                    // Only the listed columns are copied. Other fields of the query result are
                    // dropped.
                    newRow[col.ColumnName] = row[col.ColumnName];
                }
                dtExcel.Rows.Add(newRow);
            }

            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(dtExcel);
            // The exported data is a single sheet named after the table.
            PRINENOR.Utils.ExcelHelper.ExportToExcel_AspNet(dtExcel.TableName, dtList, "");
        }
        /// <summary>
        /// 多条件查询数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            // Text equal to the tooltip placeholder counts as no keywords. The settlement number
            // box below is handled the same way.
            string keyWords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            // The button always searches with "contains".
            string seachType = "1";//1-包含,2-等于
            string dateRule = ddlDateRule.SelectedValue;

            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            string dayaccountflag = ddlDayAccountFlag.SelectedValue;
            string dayaccountid = txtDayAccountID.Text.Trim() == dayAccountID_ToolTip ? "" : txtDayAccountID.Text.Trim();

            // Only the keywords are URL-encoded. The dates, flags and settlement number go in as
            // typed. "issearch=1" makes the next load use these parameters instead of today's
            // default.
            string url = "keywords=" + Server.UrlEncode(keyWords) + "&searchfield=" + searchField + "&seachtype=" + seachType
               + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule
                + "&dayaccountflag=" + dayaccountflag + "&dayaccountid=" + dayaccountid
               + "&issearch=1";

            // The page size is carried over so the redirected list keeps it.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // The redirect ends this request. The next request is a fresh GET, so Page_Load's
            // first-load branch rebuilds the condition from this query string.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }

        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            // Gives the base class the repeater used by BindDataAndPager.
            get { return rpMain; }
        }

        /// <summary>
        /// One ChargeMaster per page instance serves the count, the totals, the paged rows and the
        /// export.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.Consume.ChargeMaster chargeBook = new PRINENOR.Modules.Membershop.Core.Business.Consume.ChargeMaster();
    }
}
