/*
 * Builds a filtered, paged list of wallet withdrawal records, with a running amount total and an
 * Excel export. On the first request, Page_Load turns the query string into a SQL WHERE fragment
 * and a sort order kept on the page; with no issearch flag it uses the current shop and today's
 * date instead. It then asks WalletWithdraw once for the row count and the amount total. Pages are
 * rendered later through Act("PageTo"), which calls LoadMainData with that same condition. The
 * search button and sort dropdown never filter directly: they rebuild the query string and
 * redirect back, so Page_Load does all the parsing.
 */
using System;
using System.Globalization;
using System.Data;
using System.Web.UI.WebControls;

using Dalrora.UPMS.API;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;

using PRINENOR.Modules.ObneVel.WebBase;

using PRINENOR.Modules.ObneVel.Core;
using static PRINENOR.FX.Core.SystemInfo;

using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Business.Charge;
using System.Collections.Generic;

namespace PRINENOR.Modules.ObneVel.query
{
    public class wallet_withdraw_list : BasePage_EditList_Pager_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected PRINENOR.Controls.TextBox txtShop;
        protected System.Web.UI.WebControls.HiddenField txtShop_hiddenValue;
        protected System.Web.UI.WebControls.Button btnViewAllShop;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.DropDownList ddlDayAccountFlag;
        protected PRINENOR.Controls.TextBox txtDayAccountID;
        protected System.Web.UI.WebControls.DropDownList ddlOrderBy;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;

        /// <summary>
        /// A single business object serves the count, total, paged list and export calls, and each
        /// of them receives the same SqlCondition string.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.Business.Charge.WalletWithdraw walletWithdraw = new PRINENOR.Modules.ObneVel.Core.Business.Charge.WalletWithdraw();
      
        #region Property

        /// <summary>
        /// Kept in ViewState so it outlives postbacks after Page_Load sets it once;
        /// Convert.ToDecimal turns a missing (null) entry into 0.
        /// </summary>
        protected decimal TotalAmount
        {
            get { return Convert.ToDecimal(this.ViewState["TotalAmount"]); }
            set { this.ViewState["TotalAmount"] = value; }
        }    

        #endregion
        
        #region event handler

        /// <summary>
        /// All filter building happens only on the initial GET, so later postbacks and paging reuse
        /// whatever SqlCondition and OrderBy were set here.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // When SoftType is "1" the shop picker is locked, and the shop filter below always
                // uses the page's own ShopCode instead of the query string value.
                if (SoftInfo.SoftType == "1")
                {
                    this.txtShop.Enabled = false;
                    this.btnViewAllShop.Enabled = false;
                }

                SaveCurrentPageIndex(hfCurrPage);
                               

                this.IfSearch = false;
                // "1>0" is an always-true seed, so every later filter can be appended as " AND
                // ..." without checking whether it is the first one.
                this.SqlCondition = "1>0";
                this.OrderBy = "RID ASC";

                // Without issearch, as on a first visit rather than a redirect from
                // btnSearch_Click, the list defaults to the current shop and records dated from
                // today onward, with today written as yyyy-MM-dd.
                if (Request.QueryString["issearch"] == null)
                {
                    this.txtShop.Text = this.ShopName;
                    this.txtShop_hiddenValue.Value = this.ShopCode;
                    this.txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                    this.SqlCondition += " AND Shop_Code='" + this.txtShop_hiddenValue.Value + "' AND Withdraw_Date>='" + this.txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else
                {
                    #region 获取传过来的参数值

                    //门店代码
                    string shopCode = SoftInfo.SoftType == "1" ? this.ShopCode : SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["shopCode"]);
                    if (!string.IsNullOrEmpty(shopCode))
                    {
                        // Quotes are doubled so the shop code stays inside a single SQL string
                        // literal.
                        this.SqlCondition += " AND Shop_Code='" + shopCode.Replace("'", "''") + "'";
                        this.IfSearch = true;

                        // The name lookup only fills the display box; any failure is swallowed and
                        // the shop filter added above still applies.
                        try
                        {
                            ShopDict dictItemObj = new ShopDict();
                            string shopName = dictItemObj.GetEntity(shopCode).Shop_Name;
                            
                            if (!string.IsNullOrEmpty(shopName))
                            {
                                this.txtShop.Text = shopName;
                                this.txtShop_hiddenValue.Value = shopCode;
                            }
                        }
                        catch
                        {
                            ;
                        }
                    }

                    //关键词
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);

                    //查询字段
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // Both a keyword and a field are required; if either is missing, no keyword
                    // clause is added at all.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        this.SqlCondition = this.SqlCondition + " AND";

                        this.txtKeyWords.Text = keywords;

                        string searchFieldValue = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Maps the dropdown value to a column. For example, searchfield=2 and
                            // keywords=123 with no searchtype produces " AND CardNo LIKE '%123%'".
                            if (searchField == "1")
                            {
                                searchFieldValue = "[Name]";
                            }
                            else if (searchField == "2")
                            {
                                searchFieldValue = "CardNo";
                            }
                            else if (searchField == "3")
                            {
                                searchFieldValue = "Operator_Name";
                            }
                            else if (searchField == "4")
                            {
                                searchFieldValue = "BizNo";
                            }
                            else if (searchField == "5")
                            {
                                searchFieldValue = "PayType_Name";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchFieldValue);
                            }
                        }

                        this.SqlCondition = this.SqlCondition + " " + searchFieldValue;

                        string sqlKeywords = keywords.Replace("'", "''");

                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // searchtype 1 gives a substring LIKE match and 2 gives an exact match; an
                        // absent searchtype falls back to LIKE.
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")
                            {
                                this.SqlCondition = this.SqlCondition + " LIKE '%" + sqlKeywords + "%'";
                            }
                            else if (searchType == "2")
                            {
                                this.SqlCondition = this.SqlCondition + " ='" + sqlKeywords + "'";
                            }
                        }
                        else
                        {
                            this.SqlCondition = this.SqlCondition + " LIKE '%" + sqlKeywords + "%'";
                        }

                        // FindByValue returns null for a value not in the list, so setting
                        // Selected would throw; the catch leaves the dropdown cleared instead.
                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch
                        {
                            ;
                        }

                        this.IfSearch = true;
                    }

                    //开始日期
                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is inclusive and is added only when it parses as a date; the
                    // raw query value is what goes into the clause.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        this.SqlCondition += " AND Withdraw_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;
                        this.IfSearch = true;
                    }

                    //截至日期
                    string endDate = Request.QueryString["enddate"];
                    // The end date is made inclusive by comparing strictly below the next day: an
                    // end date of day D becomes Withdraw_Date<'D+1', so records at any time on day
                    // D are kept.
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime endDateFormat = DateTime.Parse(endDate);
                        string endDateBak = endDateFormat.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                        this.SqlCondition += " AND Withdraw_Date<'" + endDateBak + "'";
                        this.txtEndDate.Text = endDate;
                        this.IfSearch = true;
                    }

                    //时间范围规则
                    string dateRule = context.GetStringFromQueryString("daterule");
                    
                    // The date rule only restores the dropdown selection; it adds nothing to
                    // SqlCondition.
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch
                        {
                            ;
                        }
                    }

                    //结算标志
                    string dayAccountFlag = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountflag"]);
                    string dayAccountID = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountid"]);
                    
                    if (!string.IsNullOrEmpty(dayAccountFlag))
                    {
                        this.SqlCondition = this.SqlCondition + " AND Settle_Account_Flag='" + dayAccountFlag.Replace("'", "''") + "'";
                        this.IfSearch = true;

                        long dayAccountIDNum;
                        // A settle ID is applied only when the flag is "2" and the ID parses as a
                        // long; it is appended as the parsed number, without quotes.
                        if (!string.IsNullOrEmpty(dayAccountID) && long.TryParse(dayAccountID, out dayAccountIDNum) && dayAccountFlag == "2")
                        {
                            this.SqlCondition = this.SqlCondition + " AND Settle_Account_ID=" + dayAccountIDNum.ToString(CultureInfo.InvariantCulture);
                            this.txtDayAccountID.Text = dayAccountID;
                        }

                        try
                        {
                            this.ddlDayAccountFlag.ClearSelection();
                            this.ddlDayAccountFlag.Items.FindByValue(dayAccountFlag).Selected = true;
                        }
                        catch
                        {
                            ;
                        }
                    }

                    //ORDER BY排效方式
                    string orderby = context.GetStringFromQueryString("orderby");
                    orderby = SecurityHelper.FiltrateSqlInjectionCharacters(orderby);
                    // Only values present in ddlOrderBy are accepted; an empty or unknown value
                    // keeps the default RID ASC.
                    ListItem orderByItem = string.IsNullOrEmpty(orderby) ? null : this.ddlOrderBy.Items.FindByValue(orderby);
                    if (orderByItem != null)
                    {
                        // Dropdown values separate the column and direction with '|'; for example,
                        // "RID|DESC" becomes "RID DESC".
                        this.OrderBy = orderby.Replace("|", " ");

                        this.ddlOrderBy.ClearSelection();
                        orderByItem.Selected = true;
                    }

                    #endregion
                }

                // The count and total come from the finished condition, once per initial load;
                // TotalAmount is then carried in ViewState for later requests.
                this.RdCnt = this.walletWithdraw.GetDataListCnt(this.SqlCondition);

                decimal totalAmount = 0.0m;
                walletWithdraw.GetTotalAmount(this.SqlCondition, out totalAmount);
                this.TotalAmount = totalAmount;
            }
        }      

        /// <summary>
        /// 加载主数据
        /// </summary>        
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL2000, the RID sorts are wrapped in cast(RID as int) so they order as
                // numbers; any other sort value passes through unchanged.
                string sqlOrderBy = this.OrderBy;
                if (sqlOrderBy == "RID ASC")
                {
                    sqlOrderBy = (DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC");
                }
                else if (sqlOrderBy == "RID DESC")
                {
                    sqlOrderBy = (DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC");
                }

                DataTable dtMain = this.walletWithdraw.GetDataList(currPage, this.PageSize, this.SqlCondition, sqlOrderBy);

                this.BindDataAndPager(currPage, dtMain);

                return true;
            }
            catch (Exception ex)
            {
                // On failure the message goes to result, and returning false tells Act to skip
                // rendering the repeater.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        

        /// <summary>
        /// 页面动作
        /// </summary>
        /// <param name="actName">动作名</param>
        /// <param name="customArg">自定义参数</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo is the paging action: pageIndex goes through int.Parse, so a non-numeric
            // value throws, and the rendered repeater HTML becomes the result.
            if (actName == "PageTo")
            {
                if (!this.LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                this.result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);

                return;
            }

            // Other actions expect customArg in the form "ids$keys"; without a '$' the [1] index
            // throws, and an empty ids part writes an ERROR reply and ends the response.
            string keys = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];

            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] id = ids.Split(',');
        }

        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            // The export uses the unpaged overload with the same condition and order, without the
            // SQL2000 cast that LoadMainData applies.
            string sqlOrderBy = this.OrderBy;
            DataTable dt = this.walletWithdraw.GetDataList(this.SqlCondition, sqlOrderBy);

            DataTable dtMain = new DataTable();
            dtMain.TableName = "提现记录";
            
            // These entries carry only a name and a caption; the loop copies them into fresh
            // columns, so each export column keeps DataColumn's default string type.
            List<DataColumn> cols = new List<DataColumn>();
            cols.Add(new DataColumn() { ColumnName = "BizNo", Caption = "提现单号" });
            cols.Add(new DataColumn() { ColumnName = "CardNo", Caption = "会员卡号" });
            cols.Add(new DataColumn() { ColumnName = "Name", Caption = "会员姓名" });
            cols.Add(new DataColumn() { ColumnName = "Withdraw_Amount", Caption = "提现金额" });
            cols.Add(new DataColumn() { ColumnName = "PayType_Name", Caption = "支付方式" });
            cols.Add(new DataColumn() { ColumnName = "Withdraw_Date", Caption = "提现日期" });
            cols.Add(new DataColumn() { ColumnName = "Remark", Caption = "备注" });           
            cols.Add(new DataColumn() { ColumnName = "Operator_Name", Caption = "操作员" });           
            cols.Add(new DataColumn() { ColumnName = "Shop_Name", Caption = "门店" });

            foreach (DataColumn colItem  in cols)
            {
                DataColumn col = new DataColumn();
                col.ColumnName = colItem.ColumnName;
                col.DataType = colItem.DataType;
                col.Caption = colItem.Caption;

                dtMain.Columns.Add(col);
            }          

            // Every source row must contain each listed column, because rowItem[name] throws on a
            // missing one; values are converted to the string columns on assignment.
            foreach (DataRow rowItem in dt.Rows)
            {
                DataRow row = dtMain.NewRow();

                foreach (DataColumn colItem in dtMain.Columns)
                {
                    row[colItem.ColumnName] = rowItem[colItem.ColumnName];
                }

                dtMain.Rows.Add(row);
            }

            List<DataTable> dtList = new List<DataTable>();
            dtList.Add(dtMain);

            // The table name, which is also the one-sheet list's only table name, is passed as the
            // export name.
            ExcelHelper.ExportToExcel_AspNet(dtMain.TableName, dtList, "");
        }

        #endregion

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string shopCode = this.txtShop_hiddenValue.Value;
            // Text equal to keywords_ToolTip counts as no keyword, and the same rule applies to
            // the day-account ID box below.
            string keywords = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchField = this.ddlSearchField.SelectedValue;
            string searchType = "1";
            string dateRule = this.ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();
            string dayAccountFlag = this.ddlDayAccountFlag.SelectedValue;
            string dayAccountID = this.txtDayAccountID.Text.Trim() == dayAccountID_ToolTip ? "" : this.txtDayAccountID.Text.Trim();
            string orderby = this.ddlOrderBy.SelectedValue;

            // Only keywords is URL-encoded; the other values are appended as typed or selected.
            // issearch=1 sends Page_Load down the parsing branch.
            string queryString = "shopCode=" + shopCode + "&keywords=" + Server.UrlEncode(keywords)
                + "&searchfield=" + searchField + "&seachtype=" + searchType
                + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&orderby=" + orderby
                + "&dayaccountflag=" + dayAccountFlag + "&dayaccountid=" + dayAccountID + "&issearch=1";
            // An existing pagesize is carried across, so the redirect keeps the chosen page size.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryString = queryString + "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Passing true ends this postback at once; the results come from the fresh GET that
            // Page_Load handles.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }

        #region 排序

        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the sort reuses the search redirect, so all current filters are kept along
            // with the new order.
            this.btnSearch_Click(sender, e);
        }

        /// <summary>
        /// Returns an undo link that calls the client-side scx function with the key and bill
        /// number, or an empty string when billType or billStatus is "2".
        /// </summary>
        protected string ShowCXIcon(string key, string bizNo, string billStatus, string billType)
        {
            if (billType == "2" || billStatus == "2")
            {
                return "";
            }

            return "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + bizNo + "');\"><img src=\"/admin/icons/undo.png\" alt=\"撤单\"/></a>";
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Exposes myRepeater as the repeater the base page works with, the same one LoadMainData
        /// binds and Act renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }

        #endregion
    }
}
