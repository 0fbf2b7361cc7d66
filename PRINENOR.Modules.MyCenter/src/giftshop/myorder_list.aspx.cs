/*
 * Lists the signed-in member's gift-shop orders, each with its nested order items, and supports
 * filtering by status, keyword field, keyword and date range. Paging and cancelling run through
 * callback Act calls. The first request builds SqlCondition and stores the record count.
 * LoadMainData fetches one page of orders, then loads all items for those orders in a single query
 * into dtbOrderItemsAll before binding. rpMain_ItemDataBound then picks each order's items from
 * that table, so the items must be loaded before BindDataAndPager runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Business.GiftShop;
using PRINENOR.Modules.Membershop.Core.Enums.GiftShop;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Enums;

namespace PRINENOR.Modules.MyCenter.giftshop
{
    public class myorder_list : BasePage_EditList_Pager_NoFresh
    {
        private Order order = new Order();

        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlOrderStatus;
        protected DropDownList ddlSearchField;
        protected TextBox txtKeyWords;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater rpMain;
        protected HiddenField hfCurrPage;

        #region 自定义属性
        protected override Repeater RpMainData
        {
            // Points the base page's binding at this page's repeater.
            get { return this.rpMain; }
        }
        protected override string DataUnitName
        {
            get
            {
                return "个";
            }
        }
        protected override string DataEntityName
        {
            get { return "订单"; }
        }
        #endregion 自定义属性

        #region 页面初始化
        private void Page_Load(object sender, EventArgs e)
        {
            // The filter and count are built only on the first request. Callback paging relies on
            // the values kept in ViewState.
            if (!Page.IsPostBack)
            {
                this.LoadOrderStatusItems();

                this.SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = false;
                this.SqlCondition = "MemberID='" + MemberID + "'";
                if (Request.QueryString["issearch"] == null)
                {
                    // Without issearch the list defaults to orders created in the last six months,
                    // with the date formatted yyyy-MM-dd in the invariant culture.
                    txtBeginDate.Text = System.DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Create_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    #region search
                    string status = SecurityHelper.FiltrateSqlInjectionCharacters(context.GetStringFromQueryString("status"));
                    if (!string.IsNullOrEmpty(status))
                    {
                        // Quotes are doubled inside the literal, so a status value such as a'b is
                        // compared as the text a'b.
                        SqlCondition += " AND Order_Status='" + status.Replace("'", "''") + "'";
                        IfSearch = true;
                        try
                        {
                            this.ddlOrderStatus.ClearSelection();
                            this.ddlOrderStatus.Items.FindByValue(status).Selected = true;
                        }
                        catch
                        {
                        }
                    }

                    string strKeyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // The keyword filter applies only when both a keyword and a search field are
                    // present; otherwise neither is added.
                    if (!string.IsNullOrEmpty(strKeyWords) && !string.IsNullOrEmpty(searchField))
                    {
                        SqlCondition += " AND";
                        this.txtKeyWords.Text = strKeyWords;

                        string field = "";
                        if (!string.IsNullOrEmpty(searchField))
                        {
                            // Maps the field code to a column. For example, searchfield "3"
                            // searches Member_Name. Any other code throws, and the exception
                            // escapes Page_Load.
                            if (searchField == "1")
                            {
                                field = "Order_No";
                            }
                            else if (searchField == "2")
                            {
                                field = "MemberID";
                            }
                            else if (searchField == "3")
                            {
                                field = "Member_Name";
                            }
                            else if (searchField == "4")
                            {
                                field = "Customer_Name";
                            }
                            else if (searchField == "5")
                            {
                                field = "Customer_Mobile";
                            }
                            else
                            {
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }
                        SqlCondition += " " + field;

                        string keywordsLiteral = strKeyWords.Replace("'", "''");
                        string type = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // Search type "1", or no type at all, gives a contains match; "2" gives an
                        // exact match. For example, keyword ab on Order_No becomes Order_No LIKE
                        // '%ab%'.
                        if (!string.IsNullOrEmpty(type))
                        {
                            if (type == "1")
                            {
                                SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                            }
                            else if (type == "2")
                            {
                                SqlCondition += " ='" + keywordsLiteral + "'";
                            }
                        }
                        else
                        {
                            SqlCondition += " LIKE '%" + keywordsLiteral + "%'";
                        }

                        try
                        {
                            this.ddlSearchField.ClearSelection();
                            this.ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch
                        {
                        }

                        IfSearch = true;
                    }

                    string beginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Create_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;
                        this.IfSearch = true;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end date is made exclusive on the next day, so every order created
                        // on the chosen end day is included.
                        DateTime endDay = System.DateTime.Parse(endDate);
                        string date = endDay.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        SqlCondition += " AND Create_Date<'" + date + "'";
                        this.txtEndDate.Text = endDate;
                        this.IfSearch = true;
                    }
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                    #endregion search
                }

                // The total is counted once here. Later paging callbacks reuse it unless the
                // action is CompletePageTo.
                RdCnt = order.GetDataListCnt(SqlCondition);
            }
        }

        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable dt = order.GetDataList(currPage, this.PageSize, this.SqlCondition, orderBy);

                // Collects the RID of every order on this page so their items can be fetched in
                // one query instead of one per order.
                List<string> orderIDList = new List<string>();
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        string rid = dr["RID"].ToString();
                        orderIDList.Add(rid);
                    }
                }

                if (orderIDList.Count > 0)
                {
                    // For example, page RIDs 7 and 9 give "Order_ID IN (7,9)". When the page is
                    // empty no query runs; the repeater then has no rows, so the item table is
                    // never read.
                    string where = "Order_ID IN (" + string.Join(",", orderIDList.ToArray()) + ")";
                    DataTable dtbItems = order.GetOrderItemDataList(where, "RID ASC");
                    dtbOrderItemsAll = dtbItems;
                }

                this.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                base.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Holds the current page's items only for the duration of this request, between
        /// LoadMainData and the repeater's ItemDataBound events; it is not kept in ViewState.
        /// </summary>
        private DataTable dtbOrderItemsAll;
        protected void rpMain_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows have no data item, so only data rows are filled.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Repeater rpItems = (Repeater)e.Item.FindControl("rpItems");

                System.Data.DataRowView drv = (DataRowView)e.Item.DataItem;
                string orderID = drv["RID"].ToString();
                   
                // Selects this order's items, sorted by RID. The length check matters because
                // CopyToDataTable throws on an empty set; an order with no items leaves its nested
                // repeater unbound.
                DataRow[] drsOrderItems = dtbOrderItemsAll.Select("Order_ID=" + orderID, "RID ASC");
                if (drsOrderItems != null && drsOrderItems.Length > 0)
                {
                    DataTable dtbOrderItems = drsOrderItems.CopyToDataTable<DataRow>();
                    rpItems.DataSource = dtbOrderItems;
                    rpItems.DataBind();
                }
            }
        }
        #endregion 页面初始化

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //本页面使用局部刷新方法进行数据获取
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // CompletePageTo recounts the total before loading, so the pager reflects changes
                // such as a cancelled order. Plain PageTo reuses the stored count.
                if (actName == "CompletePageTo")
                {
                    RdCnt = order.GetDataListCnt(SqlCondition);
                }

                bool result_LoadMainData = LoadMainData(Int32.Parse(pageIndex));
                if (!result_LoadMainData)
                {
                    return;
                }

                PRINENOR.Utils.Control contorl = new PRINENOR.Utils.Control();

                // The rendered repeater markup becomes the callback reply; a failed load has
                // already put its error text in result.
                base.result = contorl.RenderControl(rpMain);
                return;
            }





            // customArg arrives as "ids$text". For the CX action, the text part becomes the
            // cancellation reason.
            string pageName = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];

            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] arrRIDs = ids.Split(',');
            switch (actName)
            {
                case "CX":
                    #region 取消订单
                    // Cancellation takes exactly one order. For example, ids "12,15" is rejected
                    // with a message.
                    if (arrRIDs.Length > 1)
                    {
                        base.result = this.CreateServerActResult("每次只能选中一项进行处理！", false);
                        return;
                    }

                    try
                    {
                        string reason = "取消原因：" + pageName;
                        string orderNo = null;
                        string tipInfo = null;
                        // ids must be a single integer here. A parse failure, like any other
                        // exception, is reported by the catch below as a failed cancellation.
                        bool cancelResult = order.Cancel(int.Parse(ids), SystemConfig
                            , ((int)OperatorType.Member).ToString("d")
                            , MemberID, MemberName, reason, out tipInfo);
                        if (!cancelResult)
                        {
                            base.result = this.CreateServerActResult("取消失败："+tipInfo, false);
                        }
                        else
                        {
                            base.result = this.CreateServerActResult("取消成功！", true, orderNo);
                        }
                    }
                    catch (Exception ex)
                    {
                        base.result = this.CreateServerActResult("撤单失败：" + ex.Message, false);
                    }

                    #endregion
                    break;
                default:
                    break;
            }
        }


        #region 搜索及筛选

        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            string status = ddlOrderStatus.SelectedValue;
            // Text equal to the keyword tooltip counts as empty, so the placeholder is never
            // searched for.
            string searchKeywords = (txtKeyWords.Text.Trim() == this.keywords_ToolTip) ? "" : txtKeyWords.Text.Trim();
            string searchField = ddlSearchField.SelectedValue;
            string searchType = "1"; //搜索类型为搜索全部
            string dateRule = ddlDateRule.SelectedValue;
            string beginDate = txtBeginDate.Text.Trim();
            string endDate = txtEndDate.Text.Trim();
            // The keyword is URL-encoded because it is free text. The filter travels in the query
            // string with issearch=1, so the redirected request rebuilds SqlCondition on its first
            // load.
            string parm = "status=" + status + "&keywords=" + Server.UrlEncode(searchKeywords) + "&searchfield=" + searchField + "&seachtype=" + searchType + "&begindate=" + beginDate + "&enddate=" + endDate + "&daterule=" + dateRule + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                parm = parm + "&pagesize=" + Request.QueryString["pagesize"]; ;
            }

            // Passing true ends the current response right after the redirect.
            Response.Redirect(this.Request.CurrentExecutionFilePath + "?" + parm, true);
        }

        protected void ddlOrderStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the status reruns the search, so the new status is applied through the same
            // redirect.
            btnSearch_Click(sender, e);
        }
        #endregion

        #region 界面元素初始化

        public void LoadOrderStatusItems()
        {
            // The first item has an empty value, and Page_Load skips an empty status, so choosing
            // it removes the status filter.
            this.ddlOrderStatus.Items.Add(new ListItem("订单状态", ""));
            List<string> statusList = OrderStatus.GetItems();
            foreach (string status in statusList)
            {
                // Each status code is shown as display text but keeps the code as its value, so
                // query-string status values match these items.
                string textStatus = OrderStatusConverter.Convert_Value_ToText(status);

                ListItem item = new ListItem(textStatus, status);
                this.ddlOrderStatus.Items.Add(item);
            }
        }
        #endregion 

    }
}
