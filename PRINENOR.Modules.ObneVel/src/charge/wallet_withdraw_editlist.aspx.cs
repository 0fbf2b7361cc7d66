/*
 * Lists the current shop's wallet withdrawals with paging, search, a total amount and Excel
 * export. On the first request Page_Load builds SqlCondition, which always starts with the shop
 * filter, and OrderBy. It uses the query string when issearch is present, and otherwise the
 * records from today onward. It then stores the row count in RdCnt and the summed amount in the
 * ViewState-backed TotalAmount. Paging comes through the overridden Act, which calls LoadMainData
 * with the stored condition. btnSearch_Click turns the filter controls into a query string and
 * redirects back, so Page_Load rebuilds the condition. Export reuses the same condition without
 * paging.
 */
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.WebBase;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.ObneVel.Core.Business.Charge;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.charge
{
    /// <summary>
    /// 会员钱包提现列表
    /// </summary>
    public partial class wallet_withdraw_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One business object serves the count, the total, the paged query and the export.
        /// </summary>
        WalletWithdraw walletWithdraw = new WalletWithdraw();
        private void Page_Load(object sender, EventArgs e)
        {
            // The condition is built only on the first GET; the search button redirects with a new
            // query string instead of posting back into this code.
            if (!Page.IsPostBack)
            {
                //保存当前页
                SaveCurrentPageIndex(hfCurrPage);
                
                //设置查询条件
                base.IfSearch = false;
                // Every condition starts with the shop filter, so each clause added below begins
                // with " AND".
                SqlCondition = "Shop_Code='" + this.ShopCode + "'";
                OrderBy = "RID ASC";

                //搜索条件
                if (Request.QueryString["issearch"] == null)
                {
                    // The invariant culture keeps the yyyy-MM-dd text the same whatever the server
                    // culture is.
                    txtBeginDate.Text = DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Withdraw_Date>='"+txtBeginDate.Text+"'";
                    base.IfSearch = true;
                }
                else
                {
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";
                        txtKeyWords.Text = keywords;
                        // Single quotes are doubled so the keyword stays inside the SQL string
                        // literal, e.g. O'Neil becomes O''Neil.
                        string keywordsSql = keywords.Replace("'", "''");
                        string str_searchField = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Codes 1 to 5 choose the column to match; any other code throws, and
                            // the exception leaves Page_Load.
                            if (searchField == "1")
                            {
                                str_searchField = "[Name]";
                            }
                            else if (searchField == "2")
                            {
                                str_searchField = "CardNo";
                            }
                            else if (searchField == "3")
                            {
                                str_searchField = "Operator_Name";
                            }
                            else if (searchField == "4")
                            {
                                str_searchField = "BizNo";
                            }
                            else if (searchField == "5")
                            {
                                str_searchField = "PayType_Name";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + str_searchField);
                            }
                        }
                        SqlCondition += " " + str_searchField;
                        string strSeachType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // Search type "1" appends a contains match, "2" an exact match, and a
                        // missing type falls back to contains.
                        if (!string.IsNullOrEmpty(strSeachType))
                        {
                            if (strSeachType == "1")
                            {
                                SqlCondition += " LIKE '%" + keywordsSql + "%'";
                            }
                            else if (strSeachType == "2")
                            {
                                SqlCondition += " ='" + keywordsSql + "'";
                            }
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + keywordsSql + "%'";
                        }

                        // FindByValue returns null when no item has the value, so setting Selected
                        // would throw; the empty catch leaves the list unselected instead.
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }
                        base.IfSearch = true;
                    }

                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        // The begin bound is inclusive and keeps any time part the user gave,
                        // written as yyyy-MM-dd HH:mm:ss.
                        DateTime beginTime = DateTime.Parse(begindate);
                        SqlCondition += " AND Withdraw_Date>='" + beginTime.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "'";
                        txtBeginDate.Text = begindate;
                        base.IfSearch = true;
                    }
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        DateTime endTime = DateTime.Parse(enddate);
                        // The end bound becomes "before the next day" so the whole end day is
                        // included, e.g. an end date of the 5th gives Withdraw_Date < the 6th.
                        string endtime = endTime.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Withdraw_Date<'" + endtime + "'";
                        txtEndDate.Text = enddate;
                        base.IfSearch = true;
                    }
                    // daterule only restores the drop-down selection; it adds nothing to the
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
                    string dayAccountFlag = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountflag"]);
                    string dayAccountID = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["dayaccountid"]);
                    if (!string.IsNullOrEmpty(dayAccountFlag))
                    {
                        SqlCondition += " AND Settle_Account_Flag='" + dayAccountFlag.Replace("'", "''") + "'";
                        base.IfSearch = true;
                        long settleAccountID;
                        // The Settle_Account_ID filter is added only when the flag equals
                        // SettleAccounted and the id parses as a long; the id goes in as a bare
                        // number without quotes.
                        if (!string.IsNullOrEmpty(dayAccountID) && long.TryParse(dayAccountID, out settleAccountID) && dayAccountFlag == PRINENOR.Modules.ObneVel.Core.Enums.OperatorSettleAccountFlag.SettleAccounted.ToString("d"))
                        {
                            SqlCondition += " AND Settle_Account_ID=" + settleAccountID;
                            txtDayAccountID.Text = dayAccountID;
                        }
                        try
                        {
                            ddlDayAccountFlag.ClearSelection();
                            ddlDayAccountFlag.Items.FindByValue(dayAccountFlag).Selected = true;
                        }
                        catch { }
                    }
                    string orderby = context.GetStringFromQueryString("orderby");
                    orderby = SecurityHelper.FiltrateSqlInjectionCharacters(orderby);
                    // A sort is taken only if it matches a value in ddlOrderBy; "|" in that value
                    // becomes a space, e.g. "RID|DESC" becomes "RID DESC".
                    if (!string.IsNullOrEmpty(orderby) && ddlOrderBy.Items.FindByValue(orderby) != null)
                    {
                        OrderBy = orderby.Replace("|", " ");
                        try
                        {
                            ddlOrderBy.ClearSelection();
                            ddlOrderBy.Items.FindByValue(orderby).Selected = true;
                        }
                        catch { }
                    }
                }

                //总记录数
                RdCnt = walletWithdraw.GetDataListCnt(SqlCondition);

                decimal totalAmount = 0.0M;
                // The total is kept in ViewState so it stays available on later postbacks.
                walletWithdraw.GetTotalAmount(SqlCondition, out totalAmount);
                TotalAmount = totalAmount;
            }
        }
        protected decimal TotalAmount
        {
            get 
            {
                // Convert.ToDecimal(null) returns 0, so reading the total before it has been set
                // gives 0.
                return Convert.ToDecimal(this.ViewState["TotalAmount"]);
            }
            set 
            {
                this.ViewState["TotalAmount"] = value; 
            }
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = OrderBy;
                // On SQL2000 the RID sort is wrapped in a cast to int so it sorts by number, not
                // text; other sort orders pass through unchanged.
                if (orderBy == "RID ASC") {
                    orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                }
                else if (orderBy == "RID DESC") {
                    orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                }
                // Only the requested page of PageSize rows is fetched and bound.
                DataTable dt = walletWithdraw.GetDataList(currPage, PageSize, base.SqlCondition, orderBy);
                base.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // The error goes into result, and false tells Act to skip rendering.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// 点击分页及各种按钮时使用Ajax
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // "PageTo" reloads the given page and returns the repeater's rendered HTML through
            // result.
            if (actName == "PageTo")
            {
                //分页
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
            }
            else
            {
                // customArg is expected as "ids$key", e.g. "3,7$abc" gives ids "3,7" and key
                // "abc"; an argument with no '$' throws at index 1.
                string key = customArg.Split(new char[] { '$' })[1];
                string ids = customArg.Split(new char[] { '$' })[0];
                if (ids.Length == 0)
                {
                    // An empty id list writes an ERROR reply and ends the response.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] idsArr = ids.Split(new char[] { ',' });
            }
        }
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = OrderBy;
            // The export takes every matching row with OrderBy as stored, without the SQL2000 cast
            // that LoadMainData applies.
            DataTable dt = walletWithdraw.GetDataList(this.SqlCondition, orderBy);
            DataTable resultTable = new DataTable();
            resultTable.TableName = "提现记录";

            List<DataColumn> columns = new List<DataColumn>()
            {
                new DataColumn(){ ColumnName="BizNo",Caption="提现单号"},
                new DataColumn(){ ColumnName="CardNo",Caption="会员卡号"},
                new DataColumn(){ ColumnName="Name",Caption="会员姓名"},
                new DataColumn(){ ColumnName="Withdraw_Amount",Caption="提现金额"},
                new DataColumn(){ ColumnName="PayType_Name",Caption="支付方式"},
                new DataColumn(){ ColumnName="Withdraw_Date",Caption="提现日期"},
                new DataColumn(){ ColumnName="Remark",Caption="备注"},
                new DataColumn(){ ColumnName="Operator_Name",Caption="操作员"},
                new DataColumn(){ ColumnName="Shop_Name",Caption="门店"}
            };

            foreach (DataColumn col in columns)
            {
                // Only the name and caption matter here: DataType is never set on the source
                // columns, so every export column keeps the default string type.
                DataColumn newcol = new DataColumn();
                newcol.ColumnName = col.ColumnName;
                newcol.DataType = col.DataType;
                newcol.Caption = col.Caption;
                resultTable.Columns.Add(newcol);
            }

            //删除记录集中不需要的表列 
            foreach (DataRow row in dt.Rows)
            {
                // Each row copies just the listed columns; a source table without one of them
                // would throw when the column is looked up.
                DataRow nrow = resultTable.NewRow();
                foreach (DataColumn col in resultTable.Columns)
                {
                    nrow[col.ColumnName] = row[col.ColumnName];
                }
                resultTable.Rows.Add(nrow);
            }

            //多张表
            List<DataTable> tabs = new List<DataTable>();
            tabs.Add(resultTable);

            ExcelHelper.ExportToExcel_AspNet(resultTable.TableName, tabs, "");
        }
        /// <summary>
        /// 搜索绑定
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to the watermark tooltip counts as an empty input.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string seachType = "1";
            string dateRule = ddlDateRule.SelectedValue;
            string begindate = txtBeginDate.Text.Trim();
            string enddate = txtEndDate.Text.Trim();
            string dayAccountFlag = ddlDayAccountFlag.SelectedValue;
            string dayAccountID = txtDayAccountID.Text.Trim() == dayAccountID_ToolTip ? "" : txtDayAccountID.Text.Trim();
            string orderby = ddlOrderBy.SelectedValue;
            // All filters go into the query string, with issearch=1 sending Page_Load into its
            // search branch; only the keywords are URL-encoded.
            string url = "keywords=" + Server.UrlEncode(keywords) + "&searchfield=" + searchField + "&seachtype=" + seachType + "&begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + dateRule + "&orderby=" + orderby+"&dayaccountflag="+dayAccountFlag+"&dayaccountid="+dayAccountID+"&issearch=1";
            // The page size is carried over so the redirect keeps the current paging size.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Redirect with endResponse true ends this request; the new GET rebuilds the
            // condition.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }
        /// <summary>
        /// 排序
        /// </summary>
        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Sorting goes through the search so the new order is applied together with the
            // current filters.
            btnSearch_Click(sender, e);
        }
        /// <summary>
        /// 显示撤销图标
        /// </summary>
        protected string ShowCXIcon(string key,string bizNo, string billStatus,string billType)
        {
            string showCX = "";
            // No undo link is shown for bills of type CXBill or with Canceled status; all others
            // get an anchor that calls scx with the key and business number.
            if (billType == PRINENOR.Modules.ObneVel.Core.Enums.BillType.CXBill.ToString("d"))
            {
                return showCX;
            }
            if (billStatus == PRINENOR.Modules.ObneVel.Core.Enums.BillStatus.Canceled.ToString("d"))
            {
                return showCX;
            }
            showCX = "<a href=\"#\" onclick=\"javascript:scx('" + key + "','" + bizNo + "');\"><img src=\"/admin/icons/undo.png\" alt=\"撤单\"/></a>";
            
            return showCX;
        }
        /// <summary>
        /// The base pager binds its data into and renders from this repeater.
        /// </summary>
        protected override Repeater RpMainData { get { return myRepeater; } }//指定根容器myRepeater
    }
}
