/*
 * Serves the order list page in two modes. With an "act" query value, the request is answered
 * directly: "PageTo" writes the text returned by PageTo, and any other value gets an error reply.
 * Without one, the first load builds a WHERE fragment from the query string in SqlCondition,
 * counts the matching orders and stores the counts in hidden fields. LoadMainData reads one page
 * of orders, then loads the detail rows for all of those orders in a single query into
 * dtbOrderItemsAll. As each order row is bound, rpMain_ItemDataBound takes that order's items from
 * dtbOrderItemsAll for a nested repeater.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Utils;

namespace PRINENOR.Modules.MembershopMobile.shop
{
    public partial class order_editlist : BasePage_EditList_Pager_NoFresh_Model1
    {
        #region Members 

        /// <summary>
        /// Business object that every order query on this page goes through.
        /// </summary>
        Order order = new Order();
        protected decimal totalOrderCharges;
        /// <summary>
        /// Detail rows for every order on the current page. LoadMainData fills it and
        /// rpMain_ItemDataBound reads it. It stays null when the page has no orders, and in that
        /// case no item rows are bound.
        /// </summary>
        DataTable dtbOrderItemsAll;

        /// <summary>
        /// Gives the base class the repeater that holds the main list.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }

        #endregion

        #region Events 

        private void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act turns the request into a direct reply, and normal page rendering is
            // skipped.
            string act = Request.QueryString["act"];
            bool ok;
            string errorInfo, retResult;
            if (!String.IsNullOrEmpty(act))
            {
                ok = false;
                errorInfo = null;
                retResult = String.Empty;

                switch (act)
                {
                    case "PageTo":
                        retResult = PageTo();
                        Response.Write(retResult);
                        Response.End();
                        return;
                    default:
                        break;
                }

                // Reached only when act is not "PageTo", because that case returns earlier. The
                // reply is an error that names the act value.
                errorInfo = "未知的参数值：act=" + act;

                if (ok)
                    ResponseOk();
                else
                    ResponseError(errorInfo);
                return;
            }


            // 第1次载入页面时执行的动作
            if (!Page.IsPostBack)
            {
                // 保存当前页码，如果页面中有按钮是自动回发（执行异步动作）的话，
                // 这种回发动作会导致页码被更改为1。因此，我们需要在回发的时候还原页码。
                base.SaveCurrentPageIndex(hfCurrPage);

                // 由于初始化载入时列表为空，所以不用重绑列表数据。                
                IfSearch = false;

                // 添加Order By 以便在 Sql2000 下可以分页
                SqlCondition = "1>0";
                // "1>0" is an always-true seed, so each filter below can be appended with " AND
                // ..." whether or not an earlier filter was added.
                OrderBy = "Order_ID DESC";
                // With no issearch parameter, the list defaults to orders created from two months
                // before today, at midnight, up to now. The date label shows the start as MM.dd
                // followed by "~ 当前".
                if (Request.QueryString["issearch"] == null)
                {
                    DateTime startTime = DateTime.Today.AddMonths(-2);
                    SqlCondition += " AND Create_Date>='" + startTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "'";
                    IfSearch = true;
                    ltStatDateRange.Text = DateHelper.GetShortDateString(startTime, "MM.dd") + " ~ 当前";
                }
                else
                {
                    // 构建SQL语句片段
                    string orderStatus = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("status"));
                    // Each filter that is applied also sets IfSearch, which marks the list as a
                    // filtered result.
                    if (!String.IsNullOrEmpty(orderStatus))
                    {
                        SqlCondition += " AND Order_Status='" + orderStatus + "'";
                        IfSearch = true;
                    }

                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchBasePoint = "1";
                    if (!String.IsNullOrEmpty(keywords) && !String.IsNullOrEmpty(searchBasePoint))
                    {
                        SqlCondition += " AND Order_No LIKE '%" + keywords + "%'";
                        txtKeywords.Text = keywords;
                        IfSearch = true;
                    }

                    // 按交易时间过滤
                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is written with its time part. A bare date therefore starts
                    // the range at midnight of that day.
                    if (!String.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Create_Date>='" + DateTime.Parse(beginDate).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                        IfSearch = true;
                        ltStatDateRange.Text = DateTime.Parse(beginDate).ToString("yyyy.MM.dd", CultureInfo.InvariantCulture);
                    }
                    string endDate = Request.QueryString["enddate"];
                    // The end bound is one day after the given date and uses "<". For an end date
                    // D, the condition is Create_Date < (D + 1 day) at 00:00, so orders made late
                    // on D are still included.
                    if (!String.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime endTime = DateTime.Parse(endDate);
                        endTime = endTime.AddDays(1);
                        string formatEndDate = endTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Create_Date<'" + formatEndDate + "'";
                        IfSearch = true;
                        // This text is appended to any begin-date label. With only an end date,
                        // the label is just " ~ MM.dd".
                        ltStatDateRange.Text += " ~ " + DateTime.Parse(endDate).ToString("MM.dd", CultureInfo.InvariantCulture);
                    }
                    // 如果起始日期和结束日期相同，则直接显示单一日期
                    if (!String.IsNullOrEmpty(beginDate) && beginDate.Equals(endDate) && DataValidator.IsDateTime(beginDate))
                    {
                        // This is a string comparison, so "今天" is shown only when the query value
                        // is written exactly as yyyy-MM-dd and equals today. Any other single date
                        // is shown as MM.dd.
                        if (beginDate.Equals(DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)))
                        {
                            ltStatDateRange.Text = "今天";
                        }
                        else
                        {
                            ltStatDateRange.Text = DateTime.Parse(beginDate).ToString("MM.dd", CultureInfo.InvariantCulture);
                        }
                    }
                }

                // The total and page counts are computed from the finished condition. For example,
                // 45 matching orders with a page size of 20 give RdCnt 45 and, from GetPageCount,
                // the page count.
                RdCnt = order.GetDataListCnt(SqlCondition);
                PageCnt = this.GetPageCount(RdCnt, PageSize);

                // The condition, counts and page size are copied into hidden fields that are
                // rendered with the page.
                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = this.RdCnt.ToString();
                hfPageCnt.Value = this.PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();
            }
        }

        /// <summary>
        /// 绑定主数据列表。
        /// 如果绑定成功，返回true，并返回表格的HTML代码；绑定失败返回false，并返回失败原因。
        /// </summary>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;

            try
            {
                // SQL2000只能用 Cast(xxx as int) 转换成整型进行排序，用其他转换方式可以成功绑定，但会导致分页功能无法正常使用。
                string orderBy;
                // On SQL2000 the key is cast to int, as the comment above explains. Other database
                // versions sort on Order_ID directly.
                switch (DBConfig.DBVersion)
                {
                    case DBVersion.SQL2000:
                        orderBy = "cast(Order_ID as int) DESC";
                        break;
                    default:
                        orderBy = "Order_ID DESC";
                        break;
                }

                // Reads only the requested page of orders, using the page's SqlCondition and the
                // ordering chosen above.
                DataTable dtbResult = order.GetDataList(currPage, PageSize, SqlCondition, orderBy);

                // 载入所有明细
                List<string> orderIDS = new List<string>();
                // Collects the IDs of the orders on this page so their items can be loaded with
                // one query instead of one query per order.
                if (dtbResult != null && dtbResult.Rows.Count > 0)
                {
                    foreach (DataRow row in dtbResult.Rows)
                    {
                        string orderID = row["Order_ID"].ToString();
                        orderIDS.Add(orderID);
                    }
                }

                if (orderIDS.Count > 0)
                {
                    // For a page holding orders 12 and 15, this gives "Order_ID IN (12,15)", and
                    // the items are returned sorted by RID.
                    string strOrderIDs = "Order_ID IN (" + string.Join(",", orderIDS.ToArray()) + ")";
                    System.Data.DataTable dt = order.GetOrderItemDataList(strOrderIDs, "RID ASC");
                    this.dtbOrderItemsAll = dt;
                }

                // The item table is filled before this call, because rpMain_ItemDataBound reads it
                // while the order rows are bound.
                base.BindDataAndPager(currPage, dtbResult);

                // On success, the result is the rendered HTML of the repeater.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);

                return true;
            }
            catch (Exception ex)
            {
                // On any exception, the result carries the exception message instead of HTML.
                result = ex.Message;
                return false;
            }
        }

        protected void rpMain_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only data rows are handled, so header, footer and separator items do not look for a
            // nested repeater.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Repeater rpItems = (Repeater)e.Item.FindControl("rpItems");

                DataRowView orderRow = (DataRowView)e.Item.DataItem;

                // The ID of this order row is used to pick its items out of dtbOrderItemsAll.
                string orderId = orderRow["Order_ID"].ToString();

                // 载入订单所有明细
                DataRow[] orderItems = this.dtbOrderItemsAll.Select("Order_ID=" + orderId, "RID ASC");
                // CopyToDataTable throws on an empty row set, so an order with no items is skipped
                // and its nested repeater is left unbound.
                if (orderItems != null && orderItems.Length > 0)
                {
                    DataTable dtbOrderItemsByOrder = orderItems.CopyToDataTable();
                    rpItems.DataSource = dtbOrderItemsByOrder;
                    rpItems.DataBind();
                }
            }
        }

        #endregion


    }
}
