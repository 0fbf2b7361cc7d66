/*
 * Lists a shop's wallet charge records with search, paging, Excel export and reversal of a single
 * bill. On the first request, Page_Load turns query-string parameters into the base page's
 * SqlCondition and OrderBy, stores the row count in RdCnt, and keeps the charge and donation
 * totals in ViewState. LoadMainData later fetches one page with that condition, and Act serves
 * paging and CX reversal calls. Filters are never applied in place: btnSearch_Click and the sort
 * dropdown redirect to this page with the choices in the query string, so every filter passes
 * through Page_Load's parsing.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Business.Charge;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.ObneVel.charge
{
    /// <summary>
    /// 类名：walletcharge_editlist
    /// 功能：会员储值管理
    /// </summary>
    public partial class walletcharge_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One WalletCharge instance runs all queries, totals and reversals for this page.
        /// </summary>
        private WalletCharge charge = new WalletCharge();

        /// <summary>
        /// Kept in ViewState so the totals survive postbacks. Convert.ToDecimal on a missing entry
        /// (null) returns 0.
        /// </summary>
        protected decimal TotalCharges
        {
            get { return Convert.ToDecimal(ViewState["TotalCharges"]); }
            set { ViewState["TotalCharges"] = value; }
        }

        protected decimal TotalDonates
        {
            get { return Convert.ToDecimal(ViewState["TotalDonates"]); }
            set { ViewState["TotalDonates"] = value; }
        }

        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }

        private void Page_Load(object sender, EventArgs e)
        {
            #region 初始化查询条件
            // The condition is built only on the first request. Later postbacks and Act calls
            // reuse the stored SqlCondition and OrderBy.
            if (!Page.IsPostBack)
            {
                #region
                SaveCurrentPageIndex(hfCurrPage);
                #endregion

                IfSearch = false;
                // Every query starts limited to the current shop, and each filter below is
                // appended with AND.
                SqlCondition = "Shop_Code='" + ShopCode + "'";
                OrderBy = "RID ASC";

                // With no issearch flag, the list defaults to records from today onward, with
                // today's date shown in the begin box.
                if (Request.QueryString["issearch"] == null)
                {
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Charge_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    #region
                    string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword filter needs both keywords and searchfield. Codes 1–5 pick the
                    // column. Any other code throws here; no catch in Page_Load handles it, so the
                    // page load fails.
                    if (!string.IsNullOrEmpty(keyWords) && !string.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";
                        txtKeyWords.Text = keyWords;
                        string keyWordsSql = keyWords.Replace("'", "''");
                        string searchFieldDB = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            if (searchField == "1") searchFieldDB = "[Name]";
                            else if (searchField == "2") searchFieldDB = "CardNo";
                            else if (searchField == "3") searchFieldDB = "Operator_Name";
                            else if (searchField == "4") searchFieldDB = "BizNo";
                            else if (searchField == "5") searchFieldDB = "PayType_Name";
                            else throw new Exception("未知的searchField:" + searchField);
                        }
                        SqlCondition += " " + searchFieldDB;
                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // searchtype 1 or an absent value gives a contains match; 2 gives an exact
                        // match. For example, keyword 8801 with field 2 appends " AND CardNo LIKE
                        // '%8801%'".
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                                SqlCondition += " LIKE '%" + keyWordsSql + "%'";
                            else if (searchType == "2")
                                SqlCondition += " ='" + keyWordsSql + "'";
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + keyWordsSql + "%'";
                        }
                        #region 因为注入了JS，所以无法保存页面上的查询条件（将条件中索引进行数据还原）
                        // FindByValue returns null for an unknown value, so .Selected throws a
                        // NullReferenceException. The empty catch keeps the search working without
                        // a restored dropdown.
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch
                        { }
                        #endregion
                        IfSearch = true;
                    }

                    string beginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        DateTime beginDt = DateTime.Parse(beginDate);
                        // The begin date is normalised to a full timestamp in invariant culture,
                        // whatever format passed IsDateTime.
                        string beginDtStr = beginDt.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Charge_Date>='" + beginDtStr + "'";
                        txtBeginDate.Text = beginDate;
                        IfSearch = true;
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime dt = DateTime.Parse(endDate);
                        // Adding a day and comparing with strict less-than makes the end date
                        // inclusive. An end date of day D becomes Charge_Date < 'D+1', so records
                        // at any time on D are kept.
                        string dtStr = dt.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Charge_Date<'" + dtStr + "'";
                        txtEndDate.Text = endDate;
                        IfSearch = true;
                    }

                    // daterule only restores the dropdown; it adds nothing to the condition.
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

                    string dayAccountFlag = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountflag"]);
                    string dayAccountID = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountid"]);
                    if (!string.IsNullOrEmpty(dayAccountFlag))
                    {
                        SqlCondition += " AND Settle_Account_Flag='" + dayAccountFlag.Replace("'", "''") + "'";
                        IfSearch = true;

                        int dayAccountIDValue;
                        // The settle-account ID is used only when the flag equals
                        // SettleAccounted's numeric value and the ID parses as an int. The parsed
                        // int is appended without quotes.
                        if (!string.IsNullOrEmpty(dayAccountID) && dayAccountFlag == OperatorSettleAccountFlag.SettleAccounted.ToString("d")
                            && int.TryParse(dayAccountID, out dayAccountIDValue))
                        {
                            SqlCondition += " AND Settle_Account_ID=" + dayAccountIDValue;
                            txtDayAccountID.Text = dayAccountID;
                        }
                        try
                        {
                            ddlDayAccountFlag.ClearSelection();
                            ddlDayAccountFlag.Items.FindByValue(dayAccountFlag).Selected = true;
                        }
                        catch
                        { }
                    }

                    //排序
                    string orderBy = context.GetStringFromQueryString("orderby");
                    orderBy = SecurityHelper.FiltrateSqlInjectionCharacters(orderBy);
                    // A sort value is accepted only if it is one of ddlOrderBy's own items. "|"
                    // separates column and direction, so "RID|DESC" becomes "RID DESC".
                    if (!string.IsNullOrEmpty(orderBy) && ddlOrderBy.Items.FindByValue(orderBy) != null)
                    {
                        OrderBy = orderBy.Replace("|", " ");
                        //设置排序下拉框
                        try
                        {
                            ddlOrderBy.ClearSelection();
                            ddlOrderBy.Items.FindByValue(orderBy).Selected = true;
                        }
                        catch
                        { }
                    }

                    #endregion
                }

                // Count and totals are computed once with the final condition. Paging requests
                // reuse them and do not recompute them.
                RdCnt = charge.GetDataListCnt(SqlCondition);

                #region
                decimal totalCharges = 0.0M;
                decimal totalDonates = 0.0M;
                //计算明细合计
                charge.GetTotalCharges(SqlCondition, out totalCharges, out totalDonates);

                this.TotalCharges = totalCharges;
                this.TotalDonates = totalDonates;
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// Loads and binds one page with the stored condition. On an exception, it puts the message
        /// into the inherited result and returns false, so Act renders nothing.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = OrderBy;
                if (orderBy == "RID ASC")
                {
                    // On SQL2000 the RID sort becomes cast(RID as int), which orders numerically:
                    // 9 before 10, whereas a text comparison puts "10" first. Other sort strings
                    // pass through unchanged.
                    orderBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (orderBy == "RID DESC")
                {
                    orderBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }
                DataTable dtblItemList = charge.GetDataList(
                    currPage, PageSize, SqlCondition, orderBy);

                BindDataAndPager(currPage, dtblItemList);                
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
                // For PageTo, the repeater is rebound to the requested page and its rendered HTML
                // is returned through result.
                if (!LoadMainData(Int32.Parse(pageIndex)))
                    return;
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }

            // Every other action expects customArg as "ids$remark": "15$reason" gives ids "15" and
            // remark "reason". A customArg with no "$" makes [1] throw.
            string remark = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                // An empty id list ends the request with an ERROR line.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] idArray = ids.Split(',');
          
            if (actName == "CX")
            {
                // Reversal handles exactly one id: "3,7" splits into two items and is refused.
                if (idArray.Length > 1)
                {
                    result = CreateServerActResult("每次只能选中一项进行处理！", false);
                    return;
                }
                try
                {
                    string m_billcode;
                    string chargeRemark = "撤单原因：" + PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(remark);
                    string m_optResultMsg;
                    // The filtered remark is stored with a reversal-reason prefix. On success, the
                    // new bill code is sent back with the result. A non-numeric id makes
                    // Int32.Parse throw, which the catch reports as a failed reversal.
                    if (!charge.CXBill(Int32.Parse(ids), EmployeeID, EmployeeName, ShopCode, chargeRemark, SystemConfig, out m_billcode, out m_optResultMsg, Context))
                        result = CreateServerActResult("撤单失败：" + m_optResultMsg, false);
                    else
                        result = CreateServerActResult("撤单成功！", true, m_billcode);
                }
                catch (Exception ex)
                {
                    result = CreateServerActResult("撤单失败：" + ex.Message, false);
                }
            }
        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = OrderBy;
            // The export uses the unpaged GetDataList overload, so it covers every row matching
            // the current filter and sort.
            DataTable dtbl = charge.GetDataList(SqlCondition, orderBy);

            DataTable dtblCvt = new DataTable();
            dtblCvt.TableName = "充值记录";
            foreach (DataColumn dc in new List<DataColumn>()
            {
                new DataColumn(){ ColumnName="BizNo", Caption="充值单号"}
                ,new DataColumn(){ ColumnName="CardNo", Caption="会员卡号"}
                ,new DataColumn(){ ColumnName="Name", Caption="会员姓名"}
                ,new DataColumn(){ ColumnName="Pay_Amount", Caption="充值金额" }
                ,new DataColumn(){ ColumnName="Donate_Amount", Caption="赠送金额" }
                ,new DataColumn(){ ColumnName="Charge_Amount", Caption="充值合计" }
                ,new DataColumn(){ ColumnName="PayType_Name", Caption="支付方式" }
                ,new DataColumn(){ ColumnName="Charge_Date", Caption="充值日期" }
                ,new DataColumn(){ ColumnName="Remark", Caption="备注" }
                ,new DataColumn(){ ColumnName="Operator_Name", Caption="操作员"}
                ,new DataColumn(){ ColumnName="Shop_Name", Caption="门店"}
            })
            {
                // Template columns are created without a DataType, so they default to string, and
                // every copied value lands in the sheet as text. Only the caption and name are
                // carried over.
                DataColumn dcNew = new DataColumn();
                dcNew.ColumnName = dc.ColumnName;
                dcNew.DataType = dc.DataType;
                dcNew.Caption = dc.Caption;
                dtblCvt.Columns.Add(dcNew);
            }
            foreach (DataRow dr in dtbl.Rows)
            {
                DataRow drCvt = dtblCvt.NewRow();
                foreach (DataColumn dc in dtblCvt.Columns)
                {
                    // Values are copied by name for the 11 export columns. A source table lacking
                    // one of these names makes the indexer throw.
                    drCvt[dc.ColumnName] = dr[dc.ColumnName];
                }
                dtblCvt.Rows.Add(drCvt);
            }

            List<DataTable> dtbls = new List<DataTable>();
            dtbls.Add(dtblCvt);

            ExcelHelper.ExportToExcel_AspNet(dtblCvt.TableName, dtbls, "");
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            #region 条件查询----------------------------------
            // Text equal to the tooltip placeholder counts as empty. Only the keyword is
            // URL-encoded before going into the query string.
            string keywords = (txtKeyWords.Text.Trim() == keywords_ToolTip) ? "" : txtKeyWords.Text.Trim();
            string searchfield = ddlSearchField.SelectedValue;
            string searchtype = "1";
            string daterule = ddlDateRule.SelectedValue;

            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();

            string dayaccountflag = ddlDayAccountFlag.SelectedValue;
            string dayaccountid = (txtDayAccountID.Text.Trim() == dayAccountID_ToolTip) ? "" : txtDayAccountID.Text.Trim();
            string orderby = ddlOrderBy.SelectedValue;
            string url = "keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchfield
                + "&seachtype=" + searchtype
                + "&begindate=" + begindate + "&enddate=" + enddate+"&daterule=" + daterule
                + "&orderby=" + orderby + "&dayaccountflag=" + dayaccountflag+
                "&dayaccountid="+dayaccountid+"&issearch=1";

            // pagesize is carried over so the page size survives the redirect.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
                url += "&pagesize=" + Request.QueryString["pagesize"];

            // Redirecting with endResponse true stops this request. The next GET rebuilds the
            // filter from the query string in Page_Load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
            #endregion
        }

        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the sort runs the same redirect as the search button, so the sort and all
            // current filters travel together.
            btnSearch_Click(sender, e);
        }
    }
}
