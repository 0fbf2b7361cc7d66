/*
 * Lists shop orders for administrators, with filtering, paging and Excel export. On the first
 * request, Page_Load fills the status list and turns query-string values into a SQL WHERE fragment
 * in SqlCondition, a sort in OrderBy and a row count in RdCnt. Act later uses these to load a page
 * of rows and render the rpMain repeater. The search button and the status list do not filter
 * directly: they rebuild the query string and redirect, so each search arrives as a fresh first
 * request with issearch set. Export reuses the same condition to fetch all matching rows.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.Modules.Shop.WebBase;

using System.Data;
using PRINENOR.Controls;

using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Models.Sale;

namespace PRINENOR.Modules.Shop.Admin.sale
{
    public partial class order_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One business object that Page_Load, paging and export share to count and fetch order
        /// rows.
        /// </summary>
        private Order order = new Order();

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Filter, sort and count are built only on the first request. Act and the export
            // handler read SqlCondition and OrderBy, so both must be set here before any paging or
            // export runs.
            if (!Page.IsPostBack)
            {
                //加载订单状态列表
                LoadOrderStatusItems();

                SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = false;
                // This condition is always true, so every later clause can be appended the same
                // way as ' AND ...' whether or not earlier filters were added.
                this.SqlCondition = "1>0";
                this.OrderBy = "Order_ID DESC";

                //检索条件赋值
                if (Request.QueryString["issearch"] == null)
                {
                    // Without issearch, the list defaults to orders created within the last two
                    // months. The date is written in invariant yyyy-MM-dd form, so the SQL literal
                    // does not depend on the server culture.
                    this.txtBeginDate.Text = DateTime.Now.AddMonths(-2).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Create_Date>='" + this.txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else
                {
                    //订单状态
                    string tempOrderStatus = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("status"));
                    if (!string.IsNullOrEmpty(tempOrderStatus))
                    {
                        // The injection filter has already run on the value, and single quotes are
                        // doubled here before it is embedded in the quoted literal.
                        this.SqlCondition += " AND Order_Status='" + EscapeSqlString(tempOrderStatus) + "'";
                        this.IfSearch = true;

                        // FindByValue returns null for a status that is not in the list. The
                        // resulting exception is swallowed, so the filter still applies with no
                        // item selected.
                        try
                        {
                            this.ddlOrderStatus.ClearSelection();
                            this.ddlOrderStatus.Items.FindByValue(tempOrderStatus).Selected = true;
                        }
                        catch
                        {
                        }
                    }

                    //搜索条件
                    string tempKeyWord = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string tempSearchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // A keyword filter needs both a keyword and a field. If either one is missing,
                    // no clause is added.
                    if (!string.IsNullOrEmpty(tempKeyWord) && !string.IsNullOrEmpty(tempSearchField))
                    {
                        // The clause is built in three parts: ' AND', then the column, then the
                        // operator and literal. For example, searchfield=1, keyword abc and
                        // searchtype=2 give " AND Order_No ='abc'".
                        this.SqlCondition += " AND";

                        //搜索关键词
                        this.txtKeyWords.Text = tempKeyWord;

                        //搜索字段
                        string searchField = "";
                        if (!string.IsNullOrEmpty(tempSearchField))
                        {
                            // Field codes 1 to 5 map to fixed column names, so only these column
                            // names can reach the SQL text from this input. Any other code throws
                            // and aborts the load.
                            if (tempSearchField == "1")//订单号
                            {
                                searchField = "Order_No";
                            }
                            else if (tempSearchField == "2")//会员ID
                            {
                                searchField = "MemberID";
                            }
                            else if (tempSearchField == "3")//会员名
                            {
                                searchField = "Member_Name";
                            }
                            else if (tempSearchField == "4")//收货人姓名
                            {
                                searchField = "ShipTo_Customer_Name";
                            }
                            else if (tempSearchField == "5")//收货人手机
                            {
                                searchField = "ShipTo_Customer_Mobile";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }
                        this.SqlCondition += " " + searchField;

                        //搜索类型
                        string tempSearchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        if (!string.IsNullOrEmpty(tempSearchType))
                        {
                            if (tempSearchType == "1")//模糊
                            {
                                this.SqlCondition += " LIKE '%" + EscapeSqlString(tempKeyWord) + "%'";
                            }
                            else if (tempSearchType == "2")//全等
                            {
                                this.SqlCondition += " ='" + EscapeSqlString(tempKeyWord) + "'";
                            }
                        }
                        else
                        {
                            // With no search type, the match defaults to a contains search, with
                            // the keyword wrapped in % wildcards.
                            this.SqlCondition += " LIKE '%" + EscapeSqlString(tempKeyWord) + "%'";
                        }

                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            this.ddlSearchField.Items.FindByValue(tempSearchField).Selected = true;
                        }
                        catch
                        {
                        }

                        this.IfSearch = true;
                    }

                    //起始时间
                    string tempBeginDate = Request.QueryString["begindate"];
                    // The begin date is checked with DataValidator.IsDateTime before it goes into
                    // the SQL text. It is also written back into the textbox so the form shows the
                    // active filter.
                    if (!string.IsNullOrEmpty(tempBeginDate) && DataValidator.IsDateTime(tempBeginDate))
                    {
                        this.SqlCondition += " AND Create_Date>='" + tempBeginDate + "'";

                        this.txtBeginDate.Text = tempBeginDate;
                        this.IfSearch = true;
                    }

                    //结束时间
                    string tempEndDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(tempEndDate) && DataValidator.IsDateTime(tempEndDate))
                    {
                        DateTime outMinDate = DateTime.Parse(tempEndDate);
                        // The end date becomes an exclusive bound on the following day, so a
                        // record created at any time on the chosen end date still matches.
                        // Comparing against the bare date with <= would drop records created after
                        // midnight on that day.
                        string endDate = outMinDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        this.SqlCondition += " AND Create_Date<'" + endDate + "'";

                        this.txtEndDate.Text = tempEndDate;
                        this.IfSearch = true;
                    }

                    //日期条件
                    string tempDateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(tempDateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(tempDateRule).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                }

                // Matching rows are counted once here. Later paging requests reuse this count
                // unless Act receives CompletePageTo.
                this.RdCnt = this.order.GetDataListCnt(this.SqlCondition);
            }
        }

        /// <summary>
        /// On failure, the exception text is stored in result and false is returned, so Act stops
        /// before rendering.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = this.OrderBy;
                // Only the two Order_ID sorts are rewritten. On a SQL2000 database the key is cast
                // to int; any other sort string passes through unchanged.
                if (orderBy == "Order_ID ASC") orderBy = DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(Order_ID as int) ASC" : "Order_ID ASC";
                else if (orderBy == "Order_ID DESC") orderBy = DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(Order_ID as int) DESC" : "Order_ID DESC";

                DataTable dt = order.GetDataList(currPage, PageSize, this.SqlCondition, orderBy);
                this.BindDataAndPager(currPage, dt);
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Paging actions load the requested page and put the rendered rpMain markup into result.
        /// CompletePageTo recounts the rows first, so the pager works from a fresh total instead of
        /// the first-load count.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")//设置当前页，需要刷新
            {
                if (actName == "CompletePageTo")
                {
                    this.RdCnt = order.GetDataListCnt(this.SqlCondition);
                }

                if (!LoadMainData(int.Parse(pageIndex))) return;

                this.result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
            }
            else
            {
                // Other actions expect customArg in the form 'ids$rid'. An argument without '$'
                // throws when index 1 is read, and an empty ids part writes an ERROR reply and
                // ends the response.
                string rid = customArg.Split('$')[1];
                string ids = customArg.Split('$')[0];
                if (ids.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
            }
        }

        protected void lbnExportToExcel_Click(object sender, System.EventArgs e)
        {
            string orderBy = this.OrderBy;
            // Page 1 with int.MaxValue as the page size fetches every row that matches the current
            // filter, not just the page on screen. The sort is passed without the SQL2000 cast
            // that LoadMainData applies.
            DataTable dt = order.GetDataList(1, int.MaxValue, this.SqlCondition, orderBy);

            System.Data.DataTable exportDt = new System.Data.DataTable();
            exportDt.TableName = "商品订单列表";
            List<DataColumn> dcsString = new List<DataColumn>();

            dcsString.Add(new DataColumn() { ColumnName = "Order_No", Caption = "订单号" });
            dcsString.Add(new DataColumn() { ColumnName = "Order_Status", Caption = "订单状态" });
            dcsString.Add(new DataColumn() { ColumnName = "Order_Charges", Caption = "订单金额" });
            dcsString.Add(new DataColumn() { ColumnName = "PayType_Name", Caption = "付款方式" });

            dcsString.Add(new DataColumn() { ColumnName = "MemberID", Caption = "会员ID" });
            dcsString.Add(new DataColumn() { ColumnName = "Member_Name", Caption = "会员姓名" });

            dcsString.Add(new DataColumn() { ColumnName = "ShipTo_Customer_Name", Caption = "收货人" });
            dcsString.Add(new DataColumn() { ColumnName = "ShipTo_Customer_Mobile", Caption = "收货人手机号" });

            dcsString.Add(new DataColumn() { ColumnName = "Create_Date", Caption = "下单时间" });

            // Only the name and caption are carried over. The template columns never set DataType,
            // so each copied column keeps the DataColumn default type, string.
            foreach (DataColumn dc in dcsString)
            {
                DataColumn newDC = new DataColumn();
                newDC.ColumnName = dc.ColumnName;
                newDC.DataType = dc.DataType;
                newDC.Caption = dc.Caption;

                exportDt.Columns.Add(newDC);
            }

            foreach (DataRow dr in dt.Rows)
            {
                DataRow row = exportDt.NewRow();
                foreach (DataColumn exportDc in exportDt.Columns)
                {
                    // Every export column must exist in the source rows, or the indexer throws.
                    // After the copy, Order_Status is replaced with its display text from
                    // StatusConverter.
                    row[exportDc.ColumnName] = dr[exportDc.ColumnName];

                    if (exportDc.ColumnName == "Order_Status")
                    {
                        row[exportDc.ColumnName] = PRINENOR.Modules.Shop.Core.Enums.Order.Converter.StatusConverter.Convert_Value_ToText(dr[exportDc.ColumnName].ToString(), false);
                    }
                }
                exportDt.Rows.Add(row);
            }

            List<DataTable> exportTables = new List<DataTable>();
            exportTables.Add(exportDt);



            // The table name is also passed to ExcelHelper as the export name.
            ExcelHelper.ExportToExcel_AspNet(exportDt.TableName, exportTables, "");
        }

        /// <summary>
        /// The current control values are gathered, and a keyword equal to the textbox hint text
        /// counts as empty. The page then redirects, so Page_Load rebuilds the filter from the URL.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            //订单状态
            string orderStatus = this.ddlOrderStatus.SelectedValue;

            //搜索关键词
            string keyWord = this.txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();

            //搜索类型
            string searchField = this.ddlSearchField.SelectedValue;

            string searchType = "1";

            //日期类型
            string dateRule = this.ddlDateRule.SelectedValue;

            //起始时间
            string beginDate = this.txtBeginDate.Text.Trim();
            //结束时间
            string endDate = this.txtEndDate.Text.Trim();

            //生成查询url
            string queryUrl;
            // issearch=1 makes the next load take the filter branch instead of the two-month
            // default. The keyword is URL-encoded because it is free text.
            queryUrl = @"status=" + orderStatus
                + @"&keywords=" + Server.UrlEncode(keyWord)
                + @"&searchfield=" + searchField
                + @"&seachtype=" + searchType
                + @"&begindate=" + beginDate
                + @"&enddate=" + endDate
                + @"&daterule=" + dateRule
                + @"&issearch=1";
            // An existing pagesize query value is carried into the new URL, so the redirect keeps
            // the current page size.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryUrl += @"&pagesize=" + Request.QueryString["pagesize"];
            }

            //执行跳转
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryUrl, true);
        }

        protected void ddlOrderStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the status runs the same redirect as the search button, so the keyword and
            // date inputs on the form are applied too.
            btnSearch_Click(sender, e);
        }



        /// <summary>
        /// Each single quote is doubled so the value stays inside a quoted SQL literal, and null is
        /// returned unchanged. For example, a'b becomes a''b.
        /// </summary>
        private static string EscapeSqlString(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        public void LoadOrderStatusItems()
        {
            // The first item has an empty value, which Page_Load treats as no status filter.
            this.ddlOrderStatus.Items.Add(new ListItem("订单状态", ""));

            List<string> orderStatus_List = PRINENOR.Modules.Shop.Core.Enums.Order.Status.GetList();

            foreach (string item in orderStatus_List)
            {
                // The display text comes from StatusConverter, while the raw status code is the
                // item value that reaches the status query parameter.
                string itemText = PRINENOR.Modules.Shop.Core.Enums.Order.Converter.StatusConverter.Convert_Value_ToText(item, false);
                this.ddlOrderStatus.Items.Add(new ListItem(itemText, item));
            }
        }


        /// <summary>
        /// Exposes rpMain to the base page as its main data repeater.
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
