/*
 * Lists the orders of one member, named by the memberid query string, in a paged repeater, each
 * order with a nested repeater of its order items. The first GET builds SqlCondition from the
 * query string and stores the total row count. Paging calls arrive through Act("PageTo"), which
 * loads one page, fetches all items for that page's orders in one query, and returns the rendered
 * repeater HTML. The search button does not filter in place: it redirects to the same page with
 * the filters in the query string, so Page_Load rebuilds the condition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using PRINENOR.Controls;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.BizComponents.Member.ClassLibrary;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.Shop.Core.Business.Sale;

namespace PRINENOR.BizComponents.Member.memberinfo
{
    public class member_order_list : BasePage_EditList_Pager_NoFresh
    {
        #region 页面级控件声明

        /// <summary>
        /// Items for every order on the current page, filled by LoadMainData before
        /// BindDataAndPager so that rpMain_ItemDataBound can look them up per order.
        /// </summary>
        private DataTable dtbOrderItemsAll = null;
        /// <summary>
        /// Read from the query string on every request, postbacks included, so btnSearch_Click can
        /// put it back into the redirect URL.
        /// </summary>
        private string memberID = "";  //当前管理的会员Id

        private Order order = new Order();
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.UpdatePanel UpdatePanel1;
        protected System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        #endregion


        #region 页面属性值 ---------------------------

        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return rpMain; }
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

        #region 【1】优先加载----------------------------------
        /// <summary>
        /// 页面第一次加载时执行！
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e)
        {
            // A missing or empty memberid ends the response here, so nothing below runs without a
            // member filter.
            memberID = context.GetStringFromQueryString("memberid");
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }

            if (Page.IsPostBack == false)
            {
                // Runs only on the first GET, handing the hidden field that carries the current
                // page index to the base page.
                base.SaveCurrentPageIndex(this.hfCurrPage);

                this.IfSearch = false;

                //构建查询条件！
                //◎特殊情况：只显示当前会员的订单
                this.SqlCondition = "MemberID='" + memberID.Replace("'", "''") + "'";

                //构建排序表达式！
                this.OrderBy = "Order_ID DESC";

                // No issearch parameter means a plain visit, so the list defaults to orders
                // created on or after six months before today, and that date is shown in the begin
                // box.
                if (Request.QueryString["issearch"] == null)//如果不是搜索操作，则默认显示前6月的数据
                {
                    this.txtBeginDate.Text = DateTime.Today.AddMonths(-6).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                    //构建查询条件！
                    this.SqlCondition = this.SqlCondition + " AND Create_Date>='" + this.txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else //如果是搜索操作！
                {
                    string orderStatus = Request.QueryString["status"];
                    if (!string.IsNullOrEmpty(orderStatus))
                    {
                        // The status goes through SecurityHelper before it is concatenated into
                        // the condition.
                        orderStatus = SecurityHelper.FiltrateSqlInjectionCharacters(orderStatus);
                        this.SqlCondition = this.SqlCondition + " AND Order_Status='" + orderStatus + "'";

                        this.IfSearch = true;
                    }

                    string beginDate = Request.QueryString["begindate"];
                    // A begin date that fails DataValidator.IsDateTime is dropped without a
                    // message, and the text box keeps its default.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        this.SqlCondition = this.SqlCondition + " AND Create_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;

                        this.IfSearch = true;
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end bound is exclusive and one day later, so an end date D gives
                        // Create_Date < D+1 and the whole of day D is included.
                        DateTime tmpDate = DateTime.Parse(endDate);
                        string tmpEndDate = tmpDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition = this.SqlCondition + " AND Create_Date<'" + tmpEndDate + "'";
                        this.txtEndDate.Text = endDate;

                        this.IfSearch = true;
                    }
                    //(2)特殊处理---注意区分1年前、全部数据和正常的时间区间运算逻辑
                    string dateRule = context.GetStringFromQueryString("daterule");
                    // daterule only restores the dropdown's selection; it adds nothing to
                    // SqlCondition.
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            //尝试设置当前页面下拉框的可见选项
                            this.ddlDateRule.ClearSelection();
                            // FindByValue returns null for an unknown value, and the resulting
                            // exception is swallowed, leaving the dropdown with no selection.
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch
                        {
                            //不处理！
                        }
                    }
                }

                //加载数据 - (1)首次加载数据
                this.RdCnt = this.order.GetDataListCnt(this.SqlCondition);
            }
        }

        /// <summary>
        /// 加载和绑定列表数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // On SQL2000 Order_ID is cast to int so it sorts as a number; other versions sort
                // the column as is. This local order, not the OrderBy property, is what the page
                // query uses.
                string orderBy = (PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(Order_ID as int) DESC" : "Order_ID DESC");

                DataTable currDataTable = order.GetDataList(currPage, this.PageSize, this.SqlCondition, orderBy);

                //获取订单ID--------用于检索订单项DataTable
                List<string> itemIDList = new List<string>();
                if (currDataTable != null && currDataTable.Rows.Count > 0)
                {
                    foreach (DataRow dr in currDataTable.Rows)
                    {
                        string itemID = dr["Order_ID"].ToString();
                        itemIDList.Add(itemID);
                    }
                }
                //加载当前页数据记录的全部附表数据项
                if (itemIDList.Count > 0)
                {
                    // The ids go into the list without quotes; for page rows 12, 11 and 10 this
                    // gives "Order_ID IN (12,11,10)", so all items for the page come back in one
                    // query.
                    string extralCondition = "Order_ID IN (" + string.Join(",", itemIDList.ToArray()) + ")";
                    DataTable dtbOrderItems = order.GetOrderItemDataList(extralCondition, "RID ASC");
                    this.dtbOrderItemsAll = dtbOrderItems;
                }

                // Binding comes after dtbOrderItemsAll is filled, because binding raises
                // rpMain_ItemDataBound, which reads that table.
                this.BindDataAndPager(currPage, currDataTable);

                return true;
            }
            catch (Exception exp)
            {
                // On failure the message is left in result and false tells Act not to overwrite it
                // with rendered HTML.
                this.result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }
        }

        #endregion

        #region 【3】repeater 控件事件---------------------------
        
        protected void rpMain_ItemDataBound(Object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator rows carry no order row and are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Repeater rpItems = (Repeater)e.Item.FindControl("rpItems");
                DataRowView drv = (DataRowView)e.Item.DataItem;
                string orderID = drv["Order_ID"].ToString();

                //根据订单ID，在订单项数据表dtbOrderItemsAll中获取其所有关联的订单项。
                DataRow[] drArray = this.dtbOrderItemsAll.Select("Order_ID=" + orderID, "RID ASC");
                // CopyToDataTable throws on an empty sequence, so an order with no items leaves
                // its inner repeater unbound and empty.
                if (drArray != null && drArray.Length > 0)
                {
                    DataTable dtbItems = drArray.CopyToDataTable();
                    rpItems.DataSource = dtbItems;
                    rpItems.DataBind();
                }
            }
        }
        #endregion

        #region Common

        /// <summary>
        /// 数据操作函数
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg"></param>
        /// <param name="pageIndex"></param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo reloads the requested page and returns the repeater's rendered HTML in
            // result.
            if (actName == "PageTo")
            {
                if (this.LoadMainData(int.Parse(pageIndex)))
                {
                    result = (new PRINENOR.Utils.Control()).RenderControl(this.rpMain);
                }
                return;
            }
            //-----以下用于其他数据操作类型的识别-------------
            string strValue = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            // An empty id list writes an ERROR-prefixed message and ends the response.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] strIDs = ids.Split(',');
        }        

        #endregion

        #region 【4】页面控件事件处理函数

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string seachtype = "1";
            string dateRule = this.ddlDateRule.SelectedValue;
            string beginDate = this.txtBeginDate.Text.Trim();
            string endDate = this.txtEndDate.Text.Trim();

            // issearch=1 makes the redirected request take the search branch in Page_Load, which
            // reads these same names back.
            string args = "memberid=" + this.memberID
                            + "&seachtype=" + seachtype
                            + "&begindate=" + beginDate
                            + "&enddate=" + endDate
                            + "&daterule=" + dateRule
                            + "&issearch=1";
            // pagesize is passed along only when the current URL already has it, so the chosen
            // page size survives the search.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                args = args + "&pagesize=" + Request.QueryString["pagesize"];
            }
            // Passing true ends the current response after the redirect, so no further page
            // processing runs.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + args, true);
        }                

        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A change in this dropdown runs the same redirect as clicking the search button.
            this.btnSearch_Click(sender, e);
        }

        #endregion
    }
}
