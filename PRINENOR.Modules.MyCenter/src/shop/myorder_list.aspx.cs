/*
 * Lists the signed-in member's orders with paging, filtering, nested item lists, and cancel and
 * refund links. A request with act=orderCancel only cancels an order and returns. On the first
 * normal request, Page_Load builds base.SqlCondition from query-string filters, defaulting to the
 * last six months, and stores the record count. The base page then calls Act for
 * PageTo/CompletePageTo. Act runs LoadMainData, which fetches one page of orders plus all their
 * items in a single query into dtbOrderItemsAll. rpMain_ItemDataBound filters that table per
 * order, so the items must be loaded before rpMain binds. The search button redirects with the
 * filters in the URL, so filter state lives only in the query string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Collections.Generic;
using System.Linq;

using PRINENOR.Modules.Membershop.Core.Business.GiftShop;

using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Models.Sale;


using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Log;
using PRINENOR.FX.Core.Config;

using PRINENOR.Modules.Membershop.Core.Enums.GiftShop;

using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Modules.MyCenter.WebBase;

// <summary>
//  页面: myorder_list.aspx.cs
//  功能：订单管理构造函数。
//  说明：订单管理类可以完成本类型模块的所有可能的操作--查询数据、审核、删除等。
//  创建时间：2011-5-21
// </summary>
namespace PRINENOR.Modules.MyCenter.shop
{
    /// <summary>
    /// 订单列表
    /// </summary>
    public class myorder_list : BasePage_EditList_Pager_NoFresh
    {

        /// <summary>
        /// One business object shared by counting, paging, item loading and cancellation.
        /// </summary>
        PRINENOR.Modules.Shop.Core.Business.Sale.Order order = new PRINENOR.Modules.Shop.Core.Business.Sale.Order();

        /// <summary>
        /// Written by LoadMainData and read by rpMain_ItemDataBound; it is null until a page
        /// containing orders has been loaded.
        /// </summary>
        DataTable dtbOrderItemsAll = null; //商品列表

        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlOrderStatus;
        protected DropDownList ddlSearchField;
        protected System.Web.UI.WebControls.TextBox txtKeyWords;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater rpMain;
        protected HiddenField hfCurrPage;
        protected DropDownList ddlReason;

        #region override

        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return rpMain; }
        }

        protected override int PageSize
        {
            // Ten orders per page.
            get { return 10; }
        }

        protected override string DataUnitName
        {
            get { return "个"; }
        }

        protected override string DataEntityName
        {
            get { return "订单"; }
        }

        #endregion

        #region 页面事件

        /// <summary>
        /// 页面加载过程
        /// </summary>
        /// <returns>无返回值</returns>
        private void Page_Load(object sender, EventArgs e)
        {
            // Unlike other pages, act is not lowercased, so only the exact spelling "orderCancel"
            // is handled.
            string act = this.Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                bool isOk = false;
                string errorInfo = null;
                switch (act)
                {
                    case "orderCancel":
                        isOk = this.OrderCancel(out errorInfo);
                        break;
                }
                if (isOk)
                    this.ResponseOk();
                else
                {
                    // OrderCancel sets errorInfo to an empty string rather than null, so its own
                    // message is kept; only an unhandled act leaves null and gets the unknown-act
                    // text.
                    if (errorInfo == null)
                        errorInfo = string.Concat("未知的参数值：act=", act);
                    this.ResponseError(errorInfo);
                }
                return;
            }

            #region Load

            // The condition is built and the count taken only on the first request, not on
            // postbacks.
            if (this.Page.IsPostBack == false)
            {
                this.LoadOrderStatusItems();

                //记录当前浏览页--供修改或删除后使用
                this.SaveCurrentPageIndex(this.hfCurrPage);

                //初始化查询条件
                this.IfSearch = false;//默认为非查询状态
                // Every condition starts scoped to the current member; each later clause is
                // appended with " AND".
                base.SqlCondition = string.Concat("MemberID='", this.MemberID, "'");

                if (this.Request.QueryString["issearch"] == null)//初始状态命令：默认进来显示的是最近半年的订单
                {
                    // Default view: the begin date is six months before today, formatted
                    // yyyy-MM-dd in the invariant culture so the SQL text does not depend on
                    // server culture. AddMonths clamps to month end, so the 31st can map to the
                    // 30th.
                    this.txtBeginDate.Text = DateTime.Today.AddMonths(-6).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    base.SqlCondition = string.Concat(base.SqlCondition, " AND Create_Date>='", this.txtBeginDate.Text, "'");

                    // IfSearch is set even for this default filter.
                    this.IfSearch = true;
                }
                else
                {
                    //订单状态
                    string selectedStatusValue = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("status"));
                    if (!string.IsNullOrEmpty(selectedStatusValue))
                    {
                        base.SqlCondition = string.Concat(base.SqlCondition, " AND Order_Status='", selectedStatusValue, "'");
                        this.IfSearch = true;
                        try
                        {
                            this.ddlOrderStatus.ClearSelection();
                            // FindByValue returns null for a value not in the list, and the empty
                            // catch absorbs the resulting exception, so an odd status still
                            // filters but leaves the dropdown unselected.
                            this.ddlOrderStatus.Items.FindByValue(selectedStatusValue).Selected = true;
                        }
                        catch { }
                    }
                    //查询
                    string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchfield"]);
                    // The keyword clause is added only when both keywords and a search field are
                    // present.
                    if (!string.IsNullOrEmpty(keyWords) && (!string.IsNullOrEmpty(searchField)))
                    {
                        // The clause is assembled in three pieces: " AND", then the column, then
                        // the operator and value, e.g. " AND Order_No LIKE '%abc%'".
                        base.SqlCondition = string.Concat(base.SqlCondition, " AND");

                        this.txtKeyWords.Text = keyWords;

                        string searchFieldTmp = "";

                        #region searchField
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Field numbers 1 to 5 map to columns; any other value throws, and
                            // nothing in Page_Load catches it.
                            if (searchField == "1")
                                searchFieldTmp = "Order_No";
                            else if (searchField == "2")
                                searchFieldTmp = "MemberID";
                            else if (searchField == "3")
                                searchFieldTmp = "Member_Name";
                            else if (searchField == "4")
                                searchFieldTmp = "ShipTo_Customer_Name";
                            else if (searchField == "5")
                                searchFieldTmp = "ShipTo_Customer_Mobile";
                            else
                                throw (new Exception(string.Concat("未知的searchField:", searchField)));
                        }
                        #endregion

                        base.SqlCondition = string.Concat(base.SqlCondition, " ", searchFieldTmp);

                        string searchType = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["searchtype"]);
                        if (!string.IsNullOrEmpty(searchType))
                        {
                            if (searchType == "1")//模糊
                                base.SqlCondition = string.Concat(base.SqlCondition, " LIKE '%", keyWords, "%'");
                            else if (searchType == "2")//精确
                                base.SqlCondition = string.Concat(base.SqlCondition, " ='", keyWords, "'");
                        }
                        else
                            base.SqlCondition = string.Concat(base.SqlCondition, " LIKE '%", keyWords, "%'");

                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch { }

                        this.IfSearch = true;
                    }
                    //开始时间
                    string beginDate = this.Request.QueryString["begindate"]; ;
                    // The begin date is applied only if DataValidator accepts it as a date;
                    // otherwise it is silently ignored.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        base.SqlCondition = string.Concat(base.SqlCondition, " AND Create_Date>='", beginDate, "'");
                        this.txtBeginDate.Text = beginDate;
                        this.IfSearch = true;
                    }
                    //结束时间
                    string endDate = this.Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end date becomes a strict "less than the next day" bound, so orders
                        // from any time on the end day are included.
                        DateTime endDateTmp = DateTime.Parse(endDate);
                        string nextDayOfEndDate = endDateTmp.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        base.SqlCondition = string.Concat(base.SqlCondition, " AND Create_Date<'", nextDayOfEndDate, "'");
                        this.txtEndDate.Text = endDate;
                        this.IfSearch = true;
                    }

                    //时间选择规则
                    string beginDateRule = this.context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(beginDateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            this.ddlDateRule.Items.FindByValue(beginDateRule).Selected = true;
                        }
                        catch { }
                    }
                }

                //合计记录数
                base.RdCnt = this.order.GetDataListCnt(base.SqlCondition);
            }

            #endregion
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 加载主表数据
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // Under SQL2000 Order_ID is cast to int so the descending sort is numeric; other
                // versions sort the column as it is.
                string sqlOrderBy = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(Order_ID as int) DESC" : "Order_ID DESC");//排序条件

                System.Data.DataTable dtbSummary = order.GetDataList(currPage, this.PageSize, base.SqlCondition, sqlOrderBy);
                List<string> lstID = new List<string>();
                if (dtbSummary != null && dtbSummary.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtbSummary.Rows)
                    {
                        string ID = dr["Order_ID"].ToString();
                        lstID.Add(ID);
                    }
                }

                //加载商品数据
                if (lstID.Count > 0)
                {
                    // IDs are joined unquoted into an IN list, e.g. 5 and 7 give "Order_ID IN
                    // (5,7)". An empty page skips this query and leaves dtbOrderItemsAll
                    // unchanged.
                    string sqlWhere = string.Concat("Order_ID IN (", string.Join(",", lstID.ToArray()), ")");

                    DataTable dtbItemsTmp = order.GetOrderItemDataList(sqlWhere, "RID ASC");
                    this.dtbOrderItemsAll = dtbItemsTmp;
                }

                //绑定数据、绑定分页控件
                this.BindDataAndPager(currPage, dtbSummary);

                return true;
            }
            catch (Exception ex)
            {
                // The error goes into result, and the false return makes Act skip rendering.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }

        }

        /// <summary>
        /// 绑定每个订单的商品列表
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件参数</param>
        protected void rpMain_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only data rows carry an order; header, footer and separator items are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Repeater rpItems = (Repeater)e.Item.FindControl("rpItems");
                DataRowView drvOrder = (DataRowView)e.Item.DataItem;
                string orderID = drvOrder["Order_ID"].ToString();

                // The in-memory item table is filtered by this order's ID and sorted by RID.
                DataRow[] itemRows = this.dtbOrderItemsAll.Select("Order_ID=" + orderID, "RID ASC");
                if (itemRows != null && itemRows.Length > 0)
                {
                    // CopyToDataTable throws on an empty row set, which the length check avoids;
                    // orders with no items leave the inner repeater unbound.
                    DataTable dtbItems = itemRows.CopyToDataTable();
                    rpItems.DataSource = dtbItems;
                    rpItems.DataBind();
                }
            }
        }
        #endregion


        #region 事件方法重写


        /// <summary>
        /// 重写本页面数据列表绑定时的处理逻辑（专用于 数据绑定事件 对本明细表重新绑定数据。当然，本方法还包含其他命令请求的判断和处理逻辑)。
        /// 请务必在具体的模块的页面编辑视图中重写本方法。
        /// </summary>
        /// <param name="actName">请求的动作命令名称</param>
        /// <param name="customArg">自定义参数</param>
        /// <param name="pageIndex">新的页码</param>
        /// <returns></returns>
        protected override void Act(string actName, string customArg, string pageIndex)
        {

            #region  PageTo | CompletePageTo

            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // CompletePageTo recounts the records before loading, so the pager reflects
                // changes made since the first load; PageTo reuses the stored count.
                if (actName == "CompletePageTo")
                {
                    //合计记录数
                    base.RdCnt = order.GetDataListCnt(base.SqlCondition);
                }

                if (this.LoadMainData(int.Parse(pageIndex)) == false)
                {//加载主表数据失败
                    return;
                }

                // The rendered HTML of rpMain is returned through result.
                this.result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);

            }
            #endregion

            #region 直接返回成功

            else
            {
                // Other actions expect customArg in the form "ids$value"; a string with no '$'
                // makes customParms[1] throw.
                string[] customParms = customArg.Split('$');
                string v = customParms[1];
                string ids = customParms[0];
                if (ids.Length == 0)
                {
                    // An empty id list ends the response with an ERROR-prefixed text.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }

                string[] arrIds = ids.Split(',');

                string idSet = string.Empty;
            }

            #endregion

        }
        #endregion

        #region 自定义方法

        /// <summary>
        /// 搜索按钮
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">点击时间</param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string statusParam = this.ddlOrderStatus.SelectedValue;
            // The textbox's tooltip placeholder text counts as no keyword.
            string keywordsParam = this.txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string searchFieldParam = this.ddlSearchField.SelectedValue;
            string searchTypeParam = "1";
            string dateRuleParam = this.ddlDateRule.SelectedValue;
            string beginDateParam = this.txtBeginDate.Text.Trim();
            string endDateParam = this.txtEndDate.Text.Trim();

            // Filters are moved into the query string with issearch=1, so after the redirect
            // Page_Load takes the search branch. Keywords are URL-encoded; other values are passed
            // as they are.
            string myCondition = string.Concat("status=", statusParam, "&keywords=", Server.UrlEncode(keywordsParam), "&searchfield=", searchFieldParam,
                "&seachtype=", searchTypeParam, "&begindate=", beginDateParam, "&enddate=", endDateParam,
                "&daterule=", dateRuleParam, "&issearch=1");

            // A pagesize already in the URL is carried through the search.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
                myCondition += string.Concat("&pagesize=", Request.QueryString["pagesize"]);
            // The true argument ends the current request right after the redirect.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + myCondition, true);
        }

        protected void ddlOrderStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the status runs the same redirect as the search button.
            this.btnSearch_Click(sender, e);
        }

        #endregion

        #region 自定义方法

        /// <summary>
        /// 加载数据
        /// </summary>
        public void LoadOrderStatusItems()
        {
            // The first item has an empty value, which Page_Load treats as no status filter.
            this.ddlOrderStatus.Items.Add(new ListItem("订单状态", ""));

            List<string> lstStatus = PRINENOR.Modules.Shop.Core.Enums.Order.Status.GetList();
            foreach (string s in lstStatus)
            {
                string statusText = PRINENOR.Modules.Shop.Core.Enums.Order.Converter.StatusConverter.Convert_Value_ToText(s, false);
                this.ddlOrderStatus.Items.Add(new ListItem(statusText, s));
            }
        }


        /// <summary>
        /// 显示取消订单按钮
        /// </summary>
        /// <returns></returns>
        public string ShowCancelButton(string orderID, string orderNo, string orderStatus, string orderTransactionType)
        {
            // The cancel link appears only for transaction type "2" with status "107". The script
            // call gets the order ID unquoted and the order number in quotes.
            if (orderTransactionType == "2" && orderStatus == "107")
            {
                return "<a href=\"javascript:orderCancel(" + orderID.ToString() + ",'" + orderNo + "');\">取消订单</a>";
            }
            else
                return "";
        }

        /// <summary>
        /// 取消订单
        /// </summary>
        /// <param name="errorInfo"></param>
        private bool OrderCancel(out string errorInfo)
        {
            errorInfo = string.Empty;

            // The order key and reason come from the posted form. A missing or non-numeric key
            // makes int.Parse throw, which is caught below.
            string keyParam = this.Request.Form["hfKey"];
            string reason = this.Request.Form["reason"];

            try
            {
                PRINENOR.Modules.Shop.Core.Config.SystemConfig tmpSystemConfig = null;//系统配置
                // The shop configuration is loaded on each call and passed to Close together with
                // the base page's SystemConfig.
                PRINENOR.Modules.Shop.Core.Config.SystemConfig.Load(out tmpSystemConfig);
                string result = null;

                // The member is recorded as the operator, with the Member operator type passed as
                // decimal digits.
                bool isOk = order.Close(int.Parse(keyParam), ((int)OperatorType.Member).ToString("d"), this.MemberID, this.MemberName, reason,
                    base.SystemConfig, tmpSystemConfig, out result);

                if (isOk)
                    return true;
                else
                {
                    errorInfo = result;
                    return false;
                }

            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 退款/退货 功能

        public string ShowRefundButton(string orderID,string orderStatus,string isPayed, string isRefundPost,string refundNo)
        {
            // The checks run in order and the first match wins. A posted refund whose status is
            // not "203" gets a view link. Status "203", or any refund number, gets nothing. Status
            // "107" when paid, or status "113" or "116", gets a refund link. For example,
            // isRefundPost "1" with status "113" shows the view link, not the refund link.
            if (isRefundPost == "1" && orderStatus != "203")
            {
                return "<a href=\"orderrefund_view.aspx?refundNo=" + refundNo + "\" target=\"_blank\">已申请退单，点此查看详情</a>";
            }
            else if (orderStatus == "203" || !string.IsNullOrEmpty(refundNo))
            {
                return "";
            }
            else if ((orderStatus == "107" && isPayed == "1")
                || orderStatus == "113"
                || orderStatus == "116")
            {
                return "<a href=\"javascript:refundPost(" + orderID.ToString() + ");\">退款/退货</a>";
            }
            else
            {
                return "";
            }
        }


        #endregion
    }
}
