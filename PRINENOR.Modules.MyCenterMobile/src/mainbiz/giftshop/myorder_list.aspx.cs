/*
 * Shows the signed-in member's orders a page at a time, each with its own list of ordered items.
 * The first load builds a filter on the member ID and a creation-date range, counts the rows and
 * keeps the filter and paging figures in hidden fields, while act=PageTo requests are answered by
 * the base pager. LoadMainData reads one page of orders, then fetches the items of all those
 * orders in a single query and keeps them in dtbOrderItemsAll. rpMain_ItemDataBound filters that
 * table per order to bind each nested rpItems repeater, so the table has to be filled before the
 * rows are bound.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;

using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.GiftShop;
using PRINENOR.Modules.MyCenterMobile.WebBase;
using PRINENOR.BizComponents.Member.Entities.Models;

namespace PRINENOR.Modules.MyCenterMobile.mainbiz.giftshop
{
    public partial class myorder_list : BasePage_EditList_Pager_NoFresh_Model1
    {
        /// <summary>
        /// Holds the items of every order on the current page. LoadMainData fills it and
        /// rpMain_ItemDataBound reads it, and it lasts only for the current request's page
        /// instance.
        /// </summary>
        DataTable dtbOrderItemsAll;

        string memberID;

        private Order order = new Order();

        private void Page_Load(object sender, EventArgs e)
        {
            //异步操作
            string strActionType = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(strActionType))
            {
                bool result = false; string errorInfo = null;
                string strResult = string.Empty;

                switch (strActionType)
                {
                    case "PageTo"://换页
                        {
                            strResult = PageTo();

                            Response.Write(strResult);
                            Response.End();
                            return;
                        }
                    default:
                        {
                            errorInfo = "未知的参数值：act=" + strActionType;
                            break;
                        }
                }

                // Only the default branch gets here with result still false, so an unknown act
                // always gets an error response.
                if (result)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(errorInfo);
                }
                return;
            }

            memberID = MemberID;
            // Without a member ID the page writes an error and Response.End stops the request, so
            // no query is ever built for an empty member.
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                //保存当前页页码
                SaveCurrentPageIndex(hfCurrPage);

                #region 绑定数据

                //查询条件
                IfSearch = false;
                // Single quotes in the member ID are doubled before it goes into the SQL text, so
                // O'x becomes O''x.
                SqlCondition = "MemberID='" + (memberID == null ? null : memberID.Replace("'", "''")) + "'";

                // Without the issearch parameter the list defaults to orders created in the last
                // six months. With it, only the dates passed in the query string limit the range,
                // and either date may be absent.
                if (Request.QueryString["issearch"] == null)//未进行筛选查询
                {
                    DateTime today = DateTime.Today;
                    // AddMonths keeps the day of the month when it exists and otherwise takes the
                    // month's last day, so going six months back from the 31st lands on the 30th
                    // when that month is shorter.
                    var beginDate = today.AddMonths(-6);

                    string beginDateString = beginDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Create_Date>='" + beginDateString + "'";

                    IfSearch = true;

                    ltStatDateRange.Text = beginDateString + " ~ 当前";

                }
                else//已经筛选查询
                {
                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        SqlCondition += " AND Create_Date>='" + begindate + "'";
                        IfSearch = true;
                    }
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        DateTime end = DateTime.Parse(enddate);
                        string judgeDate = end.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        // The bound is the day after enddate, compared with '<', so orders created
                        // at any time on the end day are included.
                        SqlCondition += " AND Create_Date<'" + judgeDate + "'";
                        IfSearch = true;
                    }

                    // The dates shown back to the user are HTML-encoded first. A missing end date
                    // is shown as the "current" label, matching the open upper bound of the
                    // filter.
                    ltStatDateRange.Text = Server.HtmlEncode(begindate) + " ~ " + (string.IsNullOrEmpty(enddate) ? "当前" : Server.HtmlEncode(enddate));

                } 
                RdCnt = order.GetDataListCnt(SqlCondition);
                PageCnt = base.GetPageCount(RdCnt, PageSize);

                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();

                #endregion
            }

        }



  
        /// <summary>
        /// 装载主数据
        /// </summary>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                // Orders are listed highest RID first. On SQL2000 the cast to int keeps this order
                // numeric.
                string strSortFieldEx = (DBConfig.DBVersion == DBVersion.SQL2000) ? "cast(RID as int) DESC" : "RID DESC";
                DataTable dtbList = order.GetDataList(currPage, PageSize, SqlCondition, strSortFieldEx);

                List<string> lstRIDs = new List<string>();
                if (dtbList != null && dtbList.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtbList.Rows)
                    {
                        string strRID = dr["RID"].ToString();
                        lstRIDs.Add(strRID);
                    }
                }

                //得到订单的清单数据
                if (lstRIDs.Count > 0)
                {
                    // The RIDs of this page become one IN list, so a page holding orders 12 and 15
                    // yields Order_ID IN (12,15), and all items come back in one query instead of
                    // one query per order.
                    string sqlCondition_Item = "Order_ID IN (" + string.Join(",", lstRIDs.ToArray()) + ")";
                    // The result is kept in the field so the item-bound handler can pick each
                    // order's lines out of it. The field stays null when the page has no orders,
                    // and then no rows are bound that would read it.
                    DataTable dtbItems = order.GetOrderItemDataList(sqlCondition_Item, "RID ASC");

                    //缓存一下
                    dtbOrderItemsAll = dtbItems;
                }

                //装载数据
                base.BindDataAndPager(currPage, dtbList);

                //装载主控件
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return true;

            }
            catch (Exception exp)
            {
                result = exp.Message;
                return false;
            }
        }

        protected void rpMain_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only data rows are handled, because header, footer and separator items carry no
            // order.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Repeater rpItems = (Repeater)e.Item.FindControl("rpItems");

                //配送清单
                DataRowView drv = (DataRowView)e.Item.DataItem;
                // The order's RID goes into the Select filter without quotes, so it is compared as
                // a number against Order_ID.
                string orderID = drv["RID"].ToString();

                //从dtbOrderItemsAll中筛选出当前订单的货品清单。
                DataRow[] drsOrderItem = dtbOrderItemsAll.Select("Order_ID=" + orderID, "RID ASC");
                // CopyToDataTable throws on an empty set of rows, so an order with no items is
                // skipped and its rpItems is left unbound.
                if (drsOrderItem != null && drsOrderItem.Length > 0)
                {
                    DataTable dtblend = drsOrderItem.CopyToDataTable<DataRow>();
                    rpItems.DataSource = dtblend; rpItems.DataBind();
                }
            }
        }

        protected override Repeater RpMainData { get { return rpMain; } }
    }
}
