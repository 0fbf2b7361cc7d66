/*
 * Lists normal-point consume charge records for the current shop, with paging, search filters,
 * totals and a cancel action. The first GET builds base.SqlCondition from the fixed shop and
 * business-type terms plus any query-string filters, then counts rows and sums totals with that
 * same condition. The search button never filters in place: it redirects to this page with the
 * filters and issearch=1 in the query string, so every search goes through the first-load path.
 * Act serves the client's page-change and CX (cancel) requests and writes its reply into result.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Enums;
using ConsumeChargeEnums = PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge;

namespace PRINENOR.Modules.Membershop.consume
{
    public partial class normalpoint_chargebook_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One ChargeMaster instance serves the count and total queries in Page_Load as well as the
        /// paged query in LoadMainData.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.Consume.ChargeMaster chargeBook = new PRINENOR.Modules.Membershop.Core.Business.Consume.ChargeMaster();

        /// <summary>
        /// The totals live in ViewState so they survive postbacks, where Page_Load does not
        /// recompute them. Before they are first set, the getter returns 0, because
        /// Convert.ToDecimal of null is 0.
        /// </summary>
        protected decimal TotalCosts
        {
            get
            {
                return Convert.ToDecimal(this.ViewState["TotalCosts"]);
            }
            set
            {
                this.ViewState["TotalCosts"] = value;
            }
        }

        protected decimal TotalDiscounts
        {
            get
            {
                return Convert.ToDecimal(this.ViewState["TotalDiscounts"]);
            }
            set
            {
                this.ViewState["TotalDiscounts"] = value;
            }
        }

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

        protected decimal TotalPayAmount
        {
            get
            {
                return Convert.ToDecimal(this.ViewState["TotalPayAmount"]);
            }
            set
            {
                this.ViewState["TotalPayAmount"] = value;
            }
        }

        private void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                base.SaveCurrentPageIndex(this.hfCurrPage);
                base.IfSearch = false;

                //构建查询条件
                base.SqlCondition = "Shop_Code='" + base.ShopCode + "' AND Charge_Biz_Type='" + ConsumeChargeEnums.ChargeBizType.NormalPointConsumeCharge.ToString("d") + "'";
                // The default order is newest charge first. LoadMainData rewrites exactly this
                // string when running on SQL Server 2000.
                base.OrderBy = "Charge_ID DESC";

                string keywords = null;
                string sfield = null;
                string stype = null;
                string begindate = null;
                string enddate = null;
                // Without issearch, the list defaults to records operated from today onward, and
                // IfSearch is set so the view counts as filtered.
                if (this.Request.QueryString["issearch"] == null)
                {
                    this.txtBeginDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    base.SqlCondition += " AND Operate_Date>='" + this.txtBeginDate.Text + "'";
                    base.IfSearch = true;
                }
                else
                {
                    keywords = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    sfield = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchfield"]);
                    // Keyword filtering applies only when both the keyword and the field code are
                    // present. Quotes in the keyword are doubled for the SQL literal.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(sfield))
                    {
                        base.SqlCondition += " AND";
                        this.txtKeyWords.Text = keywords;
                        string sqlKeywords = keywords.Replace("'", "''");

                        string fieldName = "";
                        if (!string.IsNullOrEmpty(sfield))
                        {
                            // Field codes map to columns: 1 is name, 2 is card number, 3 is
                            // operator name and 4 is business number. Any other code throws.
                            switch (sfield)
                            {
                                case "1":
                                    fieldName = "[Name]";
                                    break;
                                case "2":
                                    fieldName = "CardNo";
                                    break;
                                case "3":
                                    fieldName = "Operator_Name";
                                    break;
                                case "4":
                                    fieldName = "BizNo";
                                    break;
                                default:
                                    throw new Exception("未知的searchField:" + fieldName);
                            }
                        }
                        base.SqlCondition += " " + fieldName;

                        stype = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchtype"]);
                        if (!string.IsNullOrEmpty(stype))
                        {
                            // Search type 1 is a contains match and 2 is an exact match. When
                            // searchtype is absent, the code falls back to contains, so keyword
                            // 123 becomes LIKE '%123%'.
                            switch (stype)
                            {
                                case "1":
                                    base.SqlCondition += " LIKE '%" + sqlKeywords + "%'";
                                    break;
                                case "2":
                                    base.SqlCondition += " ='" + sqlKeywords + "'";
                                    break;
                            }
                        }
                        else
                        {
                            base.SqlCondition += " LIKE '%" + sqlKeywords + "%'";
                        }

                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            // FindByValue returns null for an unknown value. The empty catch
                            // swallows the resulting exception, so a bad query value only leaves
                            // the dropdown unselected.
                            this.ddlSearchField.Items.FindByValue(sfield).Selected = true;
                        }
                        catch { }

                        base.IfSearch = true;
                    }


                    begindate = this.Request.QueryString["begindate"];
                    // The begin date is parsed and re-emitted in a fixed invariant pattern, so the
                    // SQL text does not depend on how the user typed the date.
                    if (!string.IsNullOrEmpty(begindate) && PRINENOR.Utils.DataValidator.IsDateTime(begindate))
                    {
                        DateTime beginDt = System.DateTime.Parse(begindate);
                        string beginDateTrue = beginDt.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

                        base.SqlCondition += " AND Operate_Date" + ">='" + beginDateTrue + "'";
                        this.txtBeginDate.Text = begindate;
                        base.IfSearch = true;
                    }

                    enddate = this.Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && PRINENOR.Utils.DataValidator.IsDateTime(enddate))
                    {
                        DateTime dt = System.DateTime.Parse(enddate);
                        // The bound is the day after the chosen end date and is compared with "<",
                        // so every time on the end date itself is included.
                        string endDateTrue = dt.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        base.SqlCondition += " AND Operate_Date" + "<'" + endDateTrue + "'";
                        this.txtEndDate.Text = enddate;
                        base.IfSearch = true;
                    }

                    // daterule only restores the dropdown selection; it adds nothing to the SQL
                    // condition.
                    string daterule = this.context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch { }
                    }

                    string dayaccountflag = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountflag"]);
                    string dayaccountid = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountid"]);
                    if (!string.IsNullOrEmpty(dayaccountflag))
                    {
                        base.SqlCondition += " AND Settle_Account_Flag='" + dayaccountflag.Replace("'", "''") + "'";
                        base.IfSearch = true;

                        if (!string.IsNullOrEmpty(dayaccountid))
                        {
                            // A day account ID narrows the list only for settled records, and only
                            // when it parses as an int, which is why it can be appended unquoted.
                            if (dayaccountflag == OperatorSettleAccountFlag.SettleAccounted.ToString("d"))
                            {
                                int settleAccountID;
                                if (int.TryParse(dayaccountid, out settleAccountID))
                                {
                                    base.SqlCondition += " AND Settle_Account_ID=" + settleAccountID;
                                    this.txtDayAccountID.Text = dayaccountid;
                                }
                            }
                        }
                        try
                        {
                            this.ddlDayAccountFlag.ClearSelection();
                            this.ddlDayAccountFlag.Items.FindByValue(dayaccountflag).Selected = true;
                        }
                        catch { }
                    }
                }

                //计算总数
                base.RdCnt = this.chargeBook.GetDataListCnt(base.SqlCondition);

                //计算金额及总分数
                decimal multi_total_costs = 0.0m;
                decimal multi_total_discounts = 0.0m;
                decimal multi_total_charges = 0.0m;
                decimal multi_total_payamount = 0.0m;
                // The totals use the full SqlCondition rather than the current page, so they cover
                // every matching record. They are computed only on first load and then kept in
                // ViewState.
                this.chargeBook.GetTotalCharges(base.SqlCondition, out multi_total_costs, out multi_total_discounts, out multi_total_charges, out multi_total_payamount);
                this.TotalCosts = multi_total_costs;
                this.TotalDiscounts = multi_total_discounts;
                this.TotalCharges = multi_total_charges;
                this.TotalPayAmount = multi_total_payamount;
            }
        }

        private bool LoadMainData(int currPage)
        {
            try
            {
                string sqlOrderBy = base.OrderBy;

                // On SQL Server 2000, the ID order goes through an int cast so it sorts
                // numerically, putting 9 before 10. Other versions keep the plain column order.
                // Only the two default strings are rewritten; any other OrderBy passes through
                // unchanged.
                if (sqlOrderBy == "Charge_ID ASC")
                {
                    sqlOrderBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(Charge_ID as int) ASC" : "Charge_ID ASC";
                }
                else if (sqlOrderBy == "Charge_ID DESC")
                {
                    sqlOrderBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(Charge_ID as int) DESC" : "Charge_ID DESC";
                }

                // Fetches only the requested page of PageSize rows and lets the base page bind it
                // together with the pager.
                DataTable dt = this.chargeBook.GetDataList(currPage, PageSize, base.SqlCondition, sqlOrderBy);
                base.BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                // On failure, the error text goes into result and the method returns false, so Act
                // stops instead of rendering.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo reloads the given page and replies with the repeater's rendered HTML.
            if (actName == "PageTo")
            {
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }
            else
            {
                // Other actions expect customArg as ids$memo: the first part is a comma-separated
                // ID list and the second part is the memo.
                string memo = customArg.Split(new char[] { '$' })[1];
                string ids = customArg.Split(new char[] { '$' })[0];
                // An empty ID list produces an ERROR-prefixed text reply and ends the response.
                if (ids.Length == 0)
                {
                    this.Response.Write("ERROR|参数[ids]的长度为0!");
                    this.Response.End();
                }

                string[] idArr = ids.Split(new char[] { ',' });
                if (actName == "CX")
                {
                    // Cancel accepts exactly one selected ID, so ids itself parses as the single
                    // int passed to CXBill.
                    if (idArr.Length > 1)
                    {
                        result = base.CreateServerActResult("每次只能选中一项进行处理！", false);
                        return;
                    }

                    try
                    {
                        string xzmemo = "撤单原因：" + memo;
                        string userid = base.EmployeeID;
                        string username = base.EmployeeName;
                        string ordercausecode = "1";
                        string bizNo = null;
                        string executeError = null;
                        PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge consumeCharge = new PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge();
                        // The current employee is passed both as operator and as user. CXBill
                        // returns the business number and the error text through out parameters.
                        // This local result shadows the field, so the replies below must use
                        // this.result.
                        bool result = consumeCharge.CXBill(int.Parse(ids), base.EmployeeID, base.EmployeeName,
                            userid, username, base.ShopCode, xzmemo, ordercausecode, base.SystemConfig, out bizNo, out executeError);
                        if (!result)
                        {
                            this.result = base.CreateServerActResult("撤单失败：" + executeError, false);
                        }
                        else
                        {
                            this.result = base.CreateServerActResult("撤单成功！", true, bizNo);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.result = base.CreateServerActResult("撤单失败：" + ex.Message, false);
                    }
                }
            }
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to the tooltip is a watermark, not a search term, so it is sent as empty;
            // the day account ID box is treated the same way.
            string keywords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string sfield = this.ddlSearchField.SelectedValue;
            string stype = "1";
            string daterule = this.ddlDateRule.SelectedValue;
            string begindate = this.txtBeginDate.Text.Trim();
            string enddate = this.txtEndDate.Text.Trim();
            string dayaccountflag = this.ddlDayAccountFlag.SelectedValue;
            string dayaccountid = this.txtDayAccountID.Text.Trim() == dayAccountID_ToolTip ? "" : this.txtDayAccountID.Text.Trim();

            // The redirect carries every filter plus issearch=1, so Page_Load on the new GET
            // rebuilds the condition from the query string.
            string para = "keywords=" + this.Server.UrlEncode(keywords) + "&searchfield=" + sfield + "&seachtype=" + stype + "&begindate=" + begindate + "&enddate=" + enddate
                        + "&daterule=" + daterule
                        + "&dayaccountflag=" + dayaccountflag + "&dayaccountid=" + dayaccountid + "&issearch=1";

            // The page size is carried over so the chosen size survives a new search.
            if (!string.IsNullOrEmpty(this.Request.QueryString["pagesize"]))
            {
                para += "&pagesize=" + this.Request.QueryString["pagesize"];
            }
            // Passing true ends the current response right after issuing the redirect.
            this.Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + para, true);
        }

        /// <summary>
        /// Returns rpMain as the page's main repeater for the base class.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return this.rpMain;
            }
        }
    }
}
