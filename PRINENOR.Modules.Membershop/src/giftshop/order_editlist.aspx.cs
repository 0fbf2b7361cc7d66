/*
 * Lists gift-shop orders with server-side paging, filtering and Excel export. On first load
 * Page_Load builds a SQL WHERE fragment in SqlCondition from query-string filters, or defaults to
 * the last seven days, sets OrderBy and IfSearch, and stores the match count in RdCnt. Paging
 * requests arrive through Act, which reads that SqlCondition in LoadMainData and returns the
 * repeater's rendered markup. The search button does not filter in place: it redirects to this
 * page with the filters in the query string and issearch=1, so the filter logic lives in
 * Page_Load. Export runs the same condition with no page limit.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.GiftShop;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Models.GiftShop;
using PRINENOR.Modules.Membershop.Core.Enums.GiftShop;

namespace PRINENOR.Modules.Membershop.giftshop
{
    public partial class order_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// One Order instance serves the count, page fetch and export queries for this request.
        /// </summary>
        Order order = new Order();

        /// <summary>
        /// Builds filters only on the first request; Act and the export later read the
        /// SqlCondition, OrderBy and IfSearch values set here.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                LoadOrderStatusItems();

                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // Starts with an always-true predicate so every filter below can append itself
                // with a leading AND, whatever combination is present.
                SqlCondition = "1>0";
                OrderBy = "RID DESC";

                // Without issearch the list defaults to orders created from seven days before now
                // onward; the date is formatted with the invariant culture so the SQL literal does
                // not vary with server culture.
                if (Request.QueryString["issearch"] == null)
                {
                    txtBeginDate.Text = DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture); ;
                    SqlCondition += " AND Create_Date>='" + txtBeginDate.Text + "'";

                    IfSearch = true;
                }
                else
                {
                    // An empty status, which is the value of the placeholder item added by
                    // LoadOrderStatusItems, adds no status filter.
                    string status = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("status"));
                    if (!string.IsNullOrEmpty(status))
                    {           
                        this.SqlCondition += " AND Order_Status='" + ToSqlLiteral(status) + "'";
                        IfSearch = true;
                        try
                        {
                            ddlOrderStatus.ClearSelection();
                            // FindByValue returns null for a value not in the list, so an unknown
                            // status throws here and the catch leaves nothing selected; the SQL
                            // filter was already added.
                            ddlOrderStatus.Items.FindByValue(status).Selected = true;
                        }
                        catch { }
                    }

                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // Keyword search applies only when both a keyword and a search field are
                    // given; either one alone is ignored.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        this.SqlCondition += " AND";
                        this.txtKeyWords.Text = keywords;//搜索词回填

                        string searchFiledAsSql = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // The field arrives as a SearchField enum's integer value in decimal
                            // text and is mapped to a fixed column name, e.g. the value of
                            // SearchField.MemberName becomes Member_Name.
                            if (searchField == ((int)SearchField.OrderNo).ToString("d"))
                            {
                                searchFiledAsSql = "Order_No";
                            }
                            else if (searchField == ((int)SearchField.MemberID).ToString("d"))
                            {
                                searchFiledAsSql = "MemberID";
                            }
                            else if (searchField == ((int)SearchField.MemberName).ToString("d"))
                            {
                                searchFiledAsSql = "Member_Name";
                            }
                            else if (searchField == ((int)SearchField.CustomerName).ToString("d"))
                            {
                                searchFiledAsSql = "Customer_Name";
                            }
                            else if (searchField == ((int)SearchField.CustomerMobile).ToString("d"))
                            {
                                searchFiledAsSql = "Customer_Mobile";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchFiledAsSql);
                            }
                        }
                        // Appends the column after the AND; the comparison added next completes
                        // the clause.
                        this.SqlCondition += " " + searchFiledAsSql;


                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == ((int)SearchType.LeftLike).ToString("d"))//左匹配
                            {
                                // Wraps the keyword in % on both sides, so it matches anywhere in
                                // the column; quotes in the keyword are doubled first.
                                SqlCondition += " LIKE '%" + ToSqlLiteral(keywords) + "%'";
                            }
                            else if (searchType == ((int)SearchType.Exact).ToString("d"))//精确匹配
                            {
                                // Exact match compares the column with the keyword as a quoted
                                // literal.
                                SqlCondition += " ='" + ToSqlLiteral(keywords) + "'";
                            }
                        }
                        else
                        {
                            // With no searchtype in the query string the keyword falls back to the
                            // same anywhere-in-column LIKE.
                            SqlCondition += " LIKE '%" + ToSqlLiteral(keywords) + "%'";
                        }

                        //搜索项回填
                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        IfSearch = true;//锁定为搜索状态
                    }

                    string beginDate = Request.QueryString["begindate"];
                    // The begin date applies only when present and accepted by
                    // DataValidator.IsDateTime, and becomes an inclusive lower bound.
                    if (!(string.IsNullOrEmpty(beginDate) || !DataValidator.IsDateTime(beginDate)))
                    {
                        SqlCondition += " AND Create_Date>='" + beginDate + "'";

                        //搜索项回填
                        txtBeginDate.Text = beginDate;

                        IfSearch = true;//锁定为搜索状态
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!(string.IsNullOrEmpty(endDate) || !DataValidator.IsDateTime(endDate)))
                    {
                        // The upper bound is the day after the end date with a strict <, so every
                        // order on the end day counts whatever its time: an end date of the 10th
                        // yields Create_Date < the 11th.
                        DateTime endDay = DateTime.Parse(endDate);
                        string dayAfterEnd = endDay.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Create_Date<'" + dayAfterEnd + "'";

                        //搜索项回填
                        txtEndDate.Text = endDate;

                        IfSearch = true;//锁定为搜索状态
                    }

                    // The date rule only restores the dropdown selection and adds nothing to
                    // SqlCondition; a SelectedValue not in the list throws, which the catch
                    // ignores.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.SelectedValue = dateRule;
                        }
                        catch { }
                    }

                }
                
                // The total match count is taken once here for the pager; later pages reuse it
                // unless Act receives CompletePageTo.
                RdCnt = order.GetDataListCnt(SqlCondition);

            }

        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL string literal: a'b
        /// becomes a''b. A null value is returned as null.
        /// </summary>
        private static string ToSqlLiteral(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Fetches one page with SqlCondition and OrderBy and passes it to BindDataAndPager; on any
        /// exception it puts the message in result and returns false, and Act then returns with
        /// that message.
        /// </summary>
        bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = OrderBy;
                // When DBConfig.DBVersion is SQL2000, the two RID orderings are rewritten to sort
                // by cast(RID as int); any other OrderBy text or database version passes through
                // unchanged.
                if (orderBy == "RID ASC") orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) ASC" : "RID ASC";
                else if (orderBy == "RID DESC") orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";


                DataTable dtb = order.GetDataList(currPage, PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, dtb);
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
            #region 服务器分页
            // PageTo keeps the stored RdCnt, while CompletePageTo recounts with the same condition
            // before loading; pageIndex must parse as an int or int.Parse throws.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    RdCnt = order.GetDataListCnt(SqlCondition);
                }

                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                // On success result holds what RenderControl returns for rpMain, the page of rows
                // just bound.
                result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);

                return;
            }
            #endregion

            // Other actions expect customArg as ids$type; with no '$' the split has one element
            // and index 1 throws. For example 12,15$x gives ids 12,15 and type x.
            string type = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            // An empty id list writes an ERROR| line and ends the response, so nothing below runs.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] idsArr = ids.Split(',');
            string where = string.Empty;

            #region 单对象操作
            // CX acts on one order at a time: 12,15 splits into two ids and is rejected with a
            // failed result, while 12 alone passes.
            if (actName == "CX" && idsArr.Length > 1)
            {
                result = CreateServerActResult("每次只能选中一项进行处理！", false);
                return;
            }
            #endregion
        }

        #region 导出到Excel
        /// <summary>
        /// Exports every row matching the current SqlCondition: page 1 with int.MaxValue as page
        /// size fetches them all, ordered by OrderBy as stored, without the SQL2000 cast applied in
        /// LoadMainData.
        /// </summary>
        protected void lbnExportToExcel_Click(object sender, EventArgs e)
        {
            string orderBy = OrderBy;

            DataTable dt = order.GetDataList(1, int.MaxValue, SqlCondition, orderBy);

            DataTable dtbSource = null;
            {
                DataTable dtbRes = new DataTable();//结果集
                dtbRes.TableName = "礼品兑换订单";

                // These eight columns fix which source fields are exported and their captions;
                // each source row must have a column with every one of these names.
                List<DataColumn> dcsBaseInfo = new List<DataColumn>{
                new DataColumn(){ColumnName ="Order_No",Caption="订单号"},
                new DataColumn(){ColumnName ="Order_Status",Caption="订单状态"},
                new DataColumn(){ColumnName ="Order_Costs",Caption="订单金额"},
                new DataColumn(){ColumnName ="MemberID",Caption="会员ID"},
                new DataColumn(){ColumnName ="Member_Name",Caption="会员姓名"},
                new DataColumn(){ColumnName ="Customer_Name",Caption="收货人"},
                new DataColumn(){ColumnName ="Customer_Mobile",Caption="收货人手机"},
                new DataColumn(){ColumnName ="Create_Date",Caption="下单时间"},};
                foreach (DataColumn baseColumn in dcsBaseInfo)
                {
                    // DataType copies the templates' default of string, since none sets a type, so
                    // every exported column is text.
                    DataColumn newColumn = new DataColumn();
                    newColumn.ColumnName = baseColumn.ColumnName;
                    newColumn.DataType = baseColumn.DataType;
                    newColumn.Caption = baseColumn.Caption;
                    dtbRes.Columns.Add(newColumn);
                }

                foreach (DataRow dr_simple in dt.Rows)
                {
                    DataRow dr_res = dtbRes.NewRow();
                    foreach (DataColumn dc in dtbRes.Columns)
                    {
                        dr_res[dc.ColumnName] = dr_simple[dc.ColumnName];
                        if (dc.ColumnName == "Order_Status")
                        {

                            // The raw status value is replaced by its display text from
                            // OrderStatusConverter, the same text the status dropdown shows.
                            dr_res[dc.ColumnName] = OrderStatusConverter.Convert_Value_ToText(dr_simple[dc.ColumnName].ToString());
                        }
                    }

                    dtbRes.Rows.Add(dr_res);
                }

                dtbSource = dtbRes;
            }


            List<DataTable> dtbSources = new List<DataTable>();

            dtbSources.Add(dtbSource);
                 
            ExcelHelper.ExportToExcel_AspNet(dtbSource.TableName, dtbSources,"");
           
        }
        #endregion

        # region 查询事件
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string orderStatus = ddlOrderStatus.SelectedValue;

            string keyWord;
            // Text equal to keywords_ToolTip counts as no keyword, so that text is never searched
            // for.
            if (txtKeyWords.Text.Trim() == keywords_ToolTip)
                keyWord = ""; //说明未输入
            else
                keyWord = txtKeyWords.Text.Trim();

            string searchField = ddlSearchField.SelectedValue;
            // The search type is fixed at 1 rather than read from a control.
            string searchType = "1";

            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();

            // Only the keyword is URL-encoded; the other values come from dropdowns and the date
            // boxes. issearch=1 sends Page_Load into its filter branch instead of the seven-day
            // default.
            string url = "status=" + orderStatus + "&keywords=" + Server.UrlEncode(keyWord) + "&searchfield=" + searchField + "&seachtype=" + searchType + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";
            // A pagesize already in the query string is carried over to the new URL.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                url += "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Redirecting with endResponse true stops this request; the filtered list is built by
            // the request that follows.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + url, true);
        }
        #endregion

        /// <summary>
        /// Changing the status runs the same redirect as the search button, keeping the other
        /// current filter values.
        /// </summary>
        protected void ddlOrderStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        public void LoadOrderStatusItems()
        {
            #region 订单状态选项
            // The first item has an empty value, which Page_Load treats as no status filter.
            ddlOrderStatus.Items.Add(new ListItem("订单状态", ""));
            List<string> items = OrderStatus.GetItems();
            foreach (string item in items)
            {
                string statusText = OrderStatusConverter.Convert_Value_ToText(item);

                this.ddlOrderStatus.Items.Add(new ListItem(statusText, item));
            }
            #endregion
        }

        #region 重写基类属性
        /// <summary>
        /// Gives the base class access to rpMain through RpMainData.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }
        #endregion
    }
}
