/*
 * Lists refund applications a page at a time, filtered by status, keyword and date range. On the
 * first GET, Page_Load builds a SQL filter from the query string, defaulting to the last 15 days
 * when no search is given. It counts the matching rows and stores the filter, count, page count
 * and page size in hidden fields. An "act=PageTo" request is answered with the HTML from PageTo.
 * The LoadMainData override loads one page of refunds, loads all of their detail rows in a single
 * query into dtbOrderItemsAll, and renders rpMain. rpMain_ItemDataBound depends on that table
 * already being filled, because it splits the detail rows out to each refund's nested repeater.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.Controls;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Models.Sale;
using PRINENOR.Modules.Shop.Core.Enums.Refund;
using PRINENOR.Modules.MembershopMobile.WebBase;

namespace PRINENOR.Modules.MembershopMobile.shop
{
    /// <summary>
    /// 编辑退单申请列表：表格式分页列表
    /// </summary>
    public partial class orderrefund_editlist : BasePage_EditList_Pager_NoFresh_Model1
    {
        /// <summary>
        /// 所有的退货明细记录(显示在退单列表页)
        /// </summary>
        DataTable dtbOrderItemsAll;

        #region Load
        private void Page_Load(object sender, System.EventArgs e)
        {
            #region 响应Ajax请求
            //Ajax请求时。string.type = "POST"时，会首先自动响应页面。导致无法正常处理其他请求，因此必须处理掉
            string acts = this.Request.QueryString["act"];
            // A non-empty "act" marks an Ajax call. "PageTo" writes the requested page and ends
            // the response. Any other value is answered with an error naming that value.
            if (!string.IsNullOrEmpty(acts))
            {
                bool ifExportXls = false;
                string resultXls = null;
                string result = string.Empty;
                switch (acts)
                {
                    case "PageTo":
                        result = PageTo();
                        Response.Write(result);
                        Response.End();
                        break;
                    default:
                        resultXls = "未知的参数值：act=" + acts;
                        break;
                }
                if (ifExportXls) { ResponseOk(); }
                else { ResponseError(resultXls); }
            }
            #endregion

            // The filter is built only on the first GET. It then travels in the hidden fields, so
            // later paging requests reuse it.
            if (!this.Page.IsPostBack)
            {
                //加载下拉选项
                this.LoadRefundStatusItems();

                //保存当前页码
                base.SaveCurrentPageIndex(this.hfCurrPage);

                IfSearch = false;
                // "1>0" is always true, so each later clause can simply be appended with a leading
                // " AND ".
                SqlCondition = "1>0";

                // When there is no issearch parameter, only refunds posted on or after the date 15
                // days before today are shown, with no upper bound. For example, if today is the
                // 20th, the filter starts at the 5th.
                if (Request.QueryString["issearch"] == null)
                {
                    //如果未明确指定筛选日期，则默认仅当前15天之内的退单申请
                    DateTime begindate = DateTime.Today.AddDays(-15);
                    SqlCondition += " AND Refund_Post_Date>='" + begindate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) + "'";
                    IfSearch = true;
                    ltStatDateRange.Text = DateHelper.GetShortDateString(begindate, "MM.dd") + " ~ 当前";
                }
                else
                {
                    // ListItemCollection.FindByValue returns null for a status that has no list
                    // item. Setting Selected on that null throws, and the empty catch swallows it.
                    // The status filter still applies, but the dropdown is left cleared.
                    string refundStatus = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("status"));
                    if (!string.IsNullOrEmpty(refundStatus))
                    {
                        SqlCondition += " AND Refund_Status='" + refundStatus + "'";
                        IfSearch = true;
                        try
                        {
                            this.ddlRefundStatus.ClearSelection();
                            this.ddlRefundStatus.Items.FindByValue(refundStatus).Selected = true;
                        }
                        catch
                        {
                        }
                    }


                    //搜索关键字：退换货单号 或 原始订单编号
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    // searchType is fixed at "1", so only the keyword decides. It is matched as a
                    // substring of either the order number or the refund number.
                    string searchType = "1";
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchType))
                    {
                        SqlCondition += " AND (Order_No LIKE '%" + keywords + "%' OR Refund_No LIKE '%" + keywords + "%')";
                        this.txtKeywords.Text = keywords;
                        this.txtKeywords2.Text = keywords;
                        IfSearch = true;
                    }

                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        SqlCondition += " AND Refund_Post_Date>='" + begindate + "'";
                        IfSearch = true;
                        // The label shows the begin date alone here; an end date, if present,
                        // appends " ~ MM.dd" to it below.
                        ltStatDateRange.Text = DateTime.Parse(begindate).ToString("yyyy.MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                    }

                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        DateTime temp = DateTime.Parse(enddate);
                        // The end date is turned into a "before next midnight" bound so that the
                        // whole end day is included. For example, an end date of the 5th becomes
                        // Refund_Post_Date < the 6th.
                        DateTime nextDay = temp.AddDays(1);
                        string nextDayStr = nextDay.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Refund_Post_Date<'" + nextDayStr + "'";
                        IfSearch = true;
                        ltStatDateRange.Text += " ~ " + DateTime.Parse(enddate).ToString("MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                    }

                    // When the begin and end dates are the same, the label collapses to one day:
                    // "今天" if that day is today, otherwise a single MM.dd. The test compares raw
                    // text, so only a begindate written as yyyy-MM-dd can match today.
                    if (!string.IsNullOrEmpty(begindate) && begindate.Equals(enddate) && DataValidator.IsDateTime(begindate))
                    {
                        if (begindate.Equals(DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)))
                        {
                            ltStatDateRange.Text = "今天";
                        }
                        else
                        {
                            ltStatDateRange.Text = DateTime.Parse(begindate).ToString("MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }
                }
                // The count uses the same filter as the page queries. The hidden fields carry the
                // filter and the totals to later paging requests.
                RdCnt = order.GetDataListCnt(SqlCondition);
                PageCnt = GetPageCount(RdCnt, PageSize);

                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();
            }
        }


        #endregion

        #region Logic - LoadMainData
        /// <summary>
        /// Reads the PageSize and SqlCondition members, not the pageSize and sqlCondition
        /// parameters. Pages are ordered newest first by Refund_Post_Date. Any exception becomes
        /// false, with its message in result.
        /// </summary>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                string orderString = "Refund_Post_Date DESC";

                //加载退货单
                DataTable dtb = order.GetDataList(currPage, PageSize, SqlCondition, orderString);

                // Collects the RID of every refund on this page so that their details can be
                // fetched in one query.
                List<string> refundIdList = new List<string>();

                if (dtb != null && dtb.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtb.Rows)
                    {
                        string refundId = dr["RID"].ToString();
                        refundIdList.Add(refundId);
                    }
                }

                //一次性加载所有的退货单明细
                if (refundIdList.Count > 0)
                {
                    // For example, RIDs 7 and 9 give "Refund_ID IN (7,9)". When the page is empty,
                    // this query is skipped and dtbOrderItemsAll is not assigned.
                    string condition = "Refund_ID IN (" + string.Join(",", refundIdList.ToArray()) + ")";
                    DataTable dtbOrderItems = order.GetRefundItemDataList(condition, "RID ASC");
                    dtbOrderItemsAll = dtbOrderItems;
                }

                //更新分页控件
                BindDataAndPager(currPage, dtb);

                //渲染为HTML代码
                PRINENOR.Utils.Control ctl = new PRINENOR.Utils.Control();
                // The bound repeater is rendered to an HTML string, which becomes the Ajax
                // response body.
                result = ctl.RenderControl(this.rpMain);

                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 当发生绑定操作时
        /// </summary>
        protected void rpMain_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
        {
            //子项模板被首次绑定数据时
            if (ListItemType.Item == e.Item.ItemType || ListItemType.AlternatingItem == e.Item.ItemType)
            {
                // For each refund row, its own detail rows are picked out of dtbOrderItemsAll by
                // Refund_ID. CopyToDataTable throws on an empty sequence, so the nested repeater
                // is bound only when rows exist.
                Repeater rpItems = (Repeater)e.Item.FindControl("rpItems");
                DataRowView dataRowView = (DataRowView)e.Item.DataItem;

                string refundId = dataRowView["RID"].ToString();
                DataRow[] drs = dtbOrderItemsAll.Select("Refund_ID=" + refundId, "RID ASC");
                if (drs != null && drs.Length > 0)
                {
                    DataTable dt = drs.CopyToDataTable<DataRow>();
                    rpItems.DataSource = dt;
                    rpItems.DataBind();
                }
            }
        }

        /// <summary>
        /// 加载退单状态列表项
        /// </summary>
        public void LoadRefundStatusItems()
        {
            // The leading blank item stands for "any status"; the remaining items pair each
            // RefundStatus value with its display text.
            ddlRefundStatus.Items.Add(new ListItem("", ""));
            List<string> refundStatusList = RefundStatus.GetList();
            foreach (string refundStatus in refundStatusList)
            {
                string refundStatusText = RefundStatusConverter.Convert_Value_ToText(refundStatus, false);
                ddlRefundStatus.Items.Add(new ListItem(refundStatusText, refundStatus));
            }
        }

        /// <summary>
        /// 重写属性
        /// </summary>
        protected override Repeater RpMainData
        {
            // Hands rpMain to the base page as its main data repeater.
            get { return this.rpMain; }
        }

        #region 组件对象
        /// <summary>
        /// One business object serves the count, the page query and the detail query.
        /// </summary>
        PRINENOR.Modules.Shop.Core.Business.Sale.OrderRefund order = new PRINENOR.Modules.Shop.Core.Business.Sale.OrderRefund();
        #endregion
    }
}
