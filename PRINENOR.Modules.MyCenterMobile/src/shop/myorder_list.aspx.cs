/*
 * Lists the signed-in member's orders one page at a time, each with its order items nested
 * underneath. The first GET builds a SQL filter from the member ID and a date range, which
 * defaults to the last six months or comes from begindate/enddate. It then counts matching orders
 * and stores the filter, count, page count and page size in hidden fields for later paging.
 * Requests with act=PageTo write PageTo's result and end. LoadMainData fetches one page of orders,
 * then the items for all of them in a single query into dtbOrderItemsAll. rpMain_ItemDataBound
 * then filters that table per order, so it must be filled before the page's rows are bound.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.FX.WebBase;
using PRINENOR.Controls;
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Models.Sale;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.Modules.Shop.Core.Config;
using System.Data;

namespace PRINENOR.Modules.MyCenterMobile.shop
{
    /// <summary>
    /// 我的订单
    /// </summary>
    public class myorder_list : WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        #region 构造函数

        /// <summary>
        /// A single business object serves the count, page and order-item queries.
        /// </summary>
        PRINENOR.Modules.Shop.Core.Business.Sale.Order order = new PRINENOR.Modules.Shop.Core.Business.Sale.Order();

        #endregion

        #region 属性

        /// <summary>
        /// 列表中每行的所有订单项数据汇总集合
        /// </summary>
        private DataTable dtbOrderItemsAll = null;

        /// <summary>
        /// 当前执行处理的会员ID
        /// </summary>
        private string memberID = null;
        #endregion

        #region 页面元素

        protected HtmlForm Form1;
        protected Repeater rpMain;
        protected HiddenField hfRdCnt;
        protected HiddenField hfPageSize;
        protected HiddenField hfPageCnt;
        protected HiddenField hfCurrPage;
        protected HiddenField hfSQLCondition;
        protected HiddenField hfCustomArgs;
        protected Literal ltStatDateRange;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        #endregion

        #region 事件处理

        private void Page_Load(object sender, EventArgs e)
        {
            string actName = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(actName))
            {
                //注意：此时不启用最外层try-catch，因为根据实际情况函数各自进行自己的异常处理
                bool isSucceed = false;
                string errorInfo = null;
                string result = string.Empty;

                // The act value is matched case-sensitively, and "PageTo" is the only name
                // accepted.
                switch (actName)
                {
                    case "PageTo":
                        result = PageTo();
                        Response.Write(result);
                        Response.End();
                        return;
                    default:
                        errorInfo = "未知的参数值：act=" + actName;
                        break;
                }

                #region 执行结果
                // Only reached for an unknown act, where isSucceed is still false, so this always
                // answers with the error.
                if (isSucceed)
                {
                    this.ResponseOk();
                }
                else
                {
                    this.ResponseError(errorInfo);
                }
                #endregion

                //不合法的调用请求
                return;
            }

            #region 初始化变量
            memberID = MemberID;
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }
            #endregion

            //不是回发
            if (!Page.IsPostBack)
            {

                #region 保存当前页码，这将在页码跳转时自动使用
                base.SaveCurrentPageIndex(hfCurrPage);
                #endregion

                #region 加载初始数据

                IfSearch = false;
                // Apostrophes are doubled so the ID stays inside its SQL literal. For example, O'1
                // becomes 'O''1'.
                SqlCondition = "MemberID='" + memberID.Replace("'", "''") + "'";
                if (Request.QueryString["issearch"] == null)
                {
                    //默认只搜索最近6个月的
                    DateTime dtNow = DateTime.Today;
                    // AddMonths clamps the day to the length of the target month, so a day that
                    // month lacks becomes its last day.
                    DateTime dtMonAgo = dtNow.AddMonths(-6);
                    string beginDate = dtMonAgo.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition = SqlCondition + " AND Create_Date>='" + beginDate + "'";
                    IfSearch = true;
                    ltStatDateRange.Text = beginDate + " ~ 当前";
                }
                else
                {
                    //搜索处理
                    string beginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        // begindate is used only if it passes IsDateTime, and it is inclusive.
                        SqlCondition = SqlCondition + " AND Create_Date>='" + beginDate + "'";
                        IfSearch = true;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end bound becomes "before the next day", so orders created at any
                        // time on the end date are included.
                        DateTime endDateNext = DateTime.Parse(endDate).AddDays(1);
                        string endDateNextStr = endDateNext.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition = SqlCondition + " AND Create_Date<'" + endDateNextStr + "'";
                        IfSearch = true;
                    }

                    // Shows the raw request values, encoded. A value that failed the date check
                    // still appears here even though it was not added to the filter.
                    ltStatDateRange.Text = HttpUtility.HtmlEncode(beginDate) + " ~ " + (string.IsNullOrEmpty(endDate) ? "当前" : HttpUtility.HtmlEncode(endDate));
                }

                RdCnt = order.GetDataListCnt(SqlCondition);
                // RdCnt and PageSize are turned into a page count by the base page's GetPageCount.
                PageCnt = base.GetPageCount(RdCnt, PageSize);

                // These hidden fields carry the filter and paging state to the later paging
                // requests.
                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();
                #endregion
            }
        }
        #endregion

        /// <summary>
        /// 加载主数据
        /// </summary>
        /// <param name="currPage">当前要显示的页码</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlCondition">查询条件</param>
        /// <param name="result">成功返回的结果(失败返回null值)</param>
        /// <returns>是否成功</returns>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;

            try
            {
                #region 获取当前页主数据

                // On SQL2000 the sort casts Order_ID to int; other versions sort on the column as
                // stored.
                string orderBy = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000) ? "cast(Order_ID as int) DESC" : "Order_ID DESC";

                DataTable dtbResult = order.GetDataList(currPage, pageSize, sqlCondition, orderBy);

                #region 加载显示订单项的数据用to

                List<string> orderIDList = new List<string>();

                if (dtbResult != null && dtbResult.Rows.Count > 0)
                {
                    foreach (DataRow row in dtbResult.Rows)
                    {
                        string orderID = row["Order_ID"].ToString();
                        orderIDList.Add(orderID);
                    }
                }

                if (orderIDList.Count > 0)
                {
                    // IDs are joined unquoted, so IDs 5 and 9 give "Order_ID IN (5,9)".
                    string orderIDs = "Order_ID IN (" + string.Join(",", orderIDList.ToArray()) + ")";

                    DataTable dtbItems = order.GetOrderItemDataList(orderIDs, "RID ASC");

                    // When the page has no orders, dtbOrderItemsAll keeps its previous value,
                    // which is null for a new page instance.
                    dtbOrderItemsAll = dtbItems;
                }

                #endregion

                #endregion

                //绑定数据及控件状态
                base.BindDataAndPager(currPage, dtbResult);

                //序列化数据列表部分

                result = new Utils.Control().RenderControl(rpMain);

                // On success, result holds the rendered HTML of rpMain. On an exception it holds
                // the message, and false is returned.
                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }

        #region 控件事件处理

        protected void rpMain_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Repeater rpItems = (Repeater)e.Item.FindControl("rpItems");

                DataRowView drvOrder = (DataRowView)e.Item.DataItem;
                string order_ID = drvOrder["Order_ID"].ToString();

                // Per-row items are taken from the table loaded in LoadMainData, in RID order,
                // rather than by querying again.
                DataRow[] rows = dtbOrderItemsAll.Select("Order_ID=" + order_ID, "RID ASC");

                if (rows != null && rows.Length > 0)
                {
                    // CopyToDataTable throws on an empty row set, which is why it runs only when
                    // rows exist. Orders without items leave rpItems unbound.
                    DataTable dtbItems = rows.CopyToDataTable();

                    rpItems.DataSource = dtbItems;
                    rpItems.DataBind();
                }
            }
        }

        #endregion

        #region ASP.NET自动生成的属性

        /// <summary>
        /// Exposes rpMain to the base page as the repeater holding the main data.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
        #endregion
    }
}
