/*
 * Lists the signed-in member's gift-shop orders, page by page, with filters taken from the query
 * string. The first load builds one SqlCondition that always starts with the member's own ID, then
 * stores its row count in RdCnt. The Act override later reuses that condition to page the repeater
 * or cancel one order. The search button turns the form values back into a query string and
 * redirects, so every filter goes through Page_Load's parsing. Values placed in the condition have
 * their quotes doubled by ToSqlStringLiteral.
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
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Model.GiftShop;
using PRINENOR.Modules.ObneVel.Core.Business.GiftShop;
using System.Globalization;
using PRINENOR.Modules.ObneVel.Core.Enums.GiftShop;
using PRINENOR.Modules.ObneVel.MyCenter.WebBase;

namespace PRINENOR.Modules.ObneVel.MyCenter.giftshop
{
    public partial class myorder_list : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Shared by the count, the page query and the cancel call.
        /// </summary>
        Order order = new Order();

        #region 页面加载
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Filters are built only on the first GET; the Act callbacks read the SqlCondition and
            // RdCnt set here.
            if (this.Page.IsPostBack == false)
            {
                //初始化有关订单状态下拉列表框的选项
                this.LoadOrderStatusItems();

                //保存当前页码
                this.SaveCurrentPageIndex(hfCurrPage);

                //初始化有关查询的变量
                this.IfSearch = false;

                // Every condition starts with the member scope so later clauses can simply append
                // " AND ..."; a quote is doubled, so ab'c becomes ab''c.
                this.SqlCondition = "MemberID='" + ToSqlStringLiteral(this.MemberID) + "'";

                // Without the issearch flag this is a plain visit. It defaults to orders created
                // since one month ago and shows that date in the begin box, so the visible filter
                // matches the query.
                if (Request.QueryString["issearch"] == null)
                {
                    //默认查询条件
                    string defaultBegindate = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    txtBeginDate.Text = defaultBegindate;
                    // The date was formatted with the invariant culture as yyyy-MM-dd, so it
                    // contains no quote to escape.
                    this.SqlCondition = this.SqlCondition + " AND Create_Date>='" + txtBeginDate.Text + "'";
                    this.IfSearch = true;
                }
                else //解析查询链接，生成查询条件
                {
                    string filterStatus = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("status"));
                    if (!string.IsNullOrEmpty(filterStatus))
                    {
                        this.SqlCondition = this.SqlCondition + " AND Order_Status='" + ToSqlStringLiteral(filterStatus) + "'";
                        this.IfSearch = true;

                        try
                        {
                            ddlOrderStatus.ClearSelection();
                            // FindByValue returns null when no item has that value; the resulting
                            // exception is swallowed, so the status still filters but the list
                            // keeps its default selection.
                            ddlOrderStatus.Items.FindByValue(filterStatus).Selected = true;
                        }
                        catch
                        {
                        }
                    }

                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]); //关键词
                    string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]); //搜索的字段
                    // A keyword clause needs both a keyword and a field code; if either is
                    // missing, no clause is added.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        // The clause is assembled in three parts, " AND", the column, then the
                        // comparison; searchfield 1, searchtype 2 and keyword X give " AND
                        // Order_No ='X'".
                        this.SqlCondition = this.SqlCondition + " AND";

                        txtKeyWords.Text = keywords;

                        string field = "";

                        if (!string.IsNullOrEmpty(searchField))
                        {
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
                                // Page_Load has no catch, so an unknown field code fails the whole
                                // request.
                                throw new Exception("未知的searchField:" + searchField);
                            }
                        }

                        this.SqlCondition = this.SqlCondition + " " + field;

                        string seachtype = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchtype"]);
                        // Type 1 compares with LIKE '%keyword%', type 2 with equality; a missing
                        // type falls back to LIKE.
                        if (!string.IsNullOrEmpty(seachtype))
                        {
                            if (seachtype == "1")
                            {
                                this.SqlCondition = this.SqlCondition + " LIKE '%" + ToSqlStringLiteral(keywords) + "%'"; //模糊查询
                            }
                            else if (seachtype == "2")
                            {
                                this.SqlCondition = this.SqlCondition + " ='" + ToSqlStringLiteral(keywords) + "'"; //精确查询
                            }
                        }
                        else
                        {
                            //默认执行模糊查询
                            this.SqlCondition = this.SqlCondition + " LIKE '%" + ToSqlStringLiteral(keywords) + "%'";
                        }


                        try
                        {
                            ddlSearchField.ClearSelection();
                            ddlSearchField.Items.FindByValue(searchField).Selected = true;
                        }
                        catch
                        {
                        }

                        this.IfSearch = true;
                    }

                    string begindate = Request.QueryString["begindate"]; //起始时间(下单)
                    // A begin date is applied only when DataValidator.IsDateTime accepts it; the
                    // raw text is echoed back to the box.
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        this.SqlCondition = this.SqlCondition + " AND Create_Date>='" + ToSqlStringLiteral(begindate) + "'";
                        txtBeginDate.Text = begindate;
                        this.IfSearch = true;
                    }

                    string enddate = Request.QueryString["enddate"]; //截止日期(下单)
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        // The end bound is exclusive and moved one day later, so an end date of
                        // the 10th gives Create_Date < the 11th and keeps orders from any time on
                        // the 10th.
                        DateTime edt = DateTime.Parse(enddate);
                        string enddate2 = edt.AddDays(1d).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        this.SqlCondition = this.SqlCondition + " AND Create_Date<'" + enddate2 + "'";
                        this.txtEndDate.Text = enddate;
                        this.IfSearch = true;
                    }

                    // The date rule only restores the dropdown selection; it adds nothing to the
                    // condition.
                    string daterule = this.context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                }

                //读取列表总数
                this.RdCnt = order.GetDataListCnt(this.SqlCondition);
            }
        }
        #endregion

        #region 加载主要数据
        /// <summary>
        /// 加载主要数据
        /// </summary>
        /// <param name="currPage">要加载的页码</param>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string sortSql;
                // With the SQL Server 2000 setting the sort casts RID to int; other versions sort
                // on RID directly.
                if (DBConfig.DBVersion == DBVersion.SQL2000)//2000
                {
                    sortSql = "cast(RID as int) DESC";
                }
                else//2005及以上
                {
                    sortSql = "RID DESC";
                }
                // Fetches page currPage of PageSize rows under the stored condition; the base page
                // binds them together with the pager.
                DataTable dt = this.order.GetDataList(currPage, this.PageSize, this.SqlCondition, sortSql);
                base.BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // On failure, result carries the message and false tells Act not to render the
                // repeater.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 动作方法
        /// <summary>
        /// PageTo renders a page using the current count, and CompletePageTo counts again first.
        /// Any other action expects customArg in the form "ids$reason".
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    //读取页记录数
                    this.RdCnt = this.order.GetDataListCnt(this.SqlCondition);
                }

                bool success = LoadMainData(int.Parse(pageIndex));
                if (!success)
                    return;

                PRINENOR.Utils.Control ctl = new Utils.Control();
                // The rendered repeater HTML becomes the callback result for the client.
                this.result = ctl.RenderControl(this.myRepeater);
                return;
            }

            // "17$changed mind" splits into ids "17" and reason "changed mind"; a customArg
            // without '$' throws here.
            string reason = customArg.Split('$')[1];//取消原因

            string ids = customArg.Split('$')[0];
            // Empty ids write an ERROR line and end the response.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] aryKey = ids.Split(',');

            if (actName == "CX")
            {
                // Cancelling accepts exactly one id; "3,5" is rejected before any change is made.
                if (aryKey.Length > 1)
                {
                    this.result = this.CreateServerActResult("每次只能选中一项进行处理！", false);
                    return;
                }

                try
                {
                    string reason2 = "取消原因：" + reason;

                    string backData = null;
                    string err;
                    // The order is cancelled as the Member operator type, passed as its numeric
                    // string through the "d" format, under the current member's ID and name. A
                    // non-numeric id throws and is caught below.
                    bool success = order.Cancel(int.Parse(ids), this.SystemConfig, Core.Enums.GiftShop.OperatorType.Member.ToString("d"), this.MemberID, this.MemberName, reason2, out err);
                    if (success == false)
                    {
                        this.result = this.CreateServerActResult("取消失败：" + err, false);
                    }
                    else
                    {
                        this.result = this.CreateServerActResult("取消成功！", true, backData);
                    }
                }
                catch (Exception ex)
                {
                    this.result = this.CreateServerActResult("撤单失败：" + ex.Message, false);
                }
            }

        }
        #endregion

        #region 查询
        /// <summary>
        /// Collects the filter controls into a query string and redirects to this page with
        /// issearch=1, which sends Page_Load into its parsing branch.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            //1.获取页面上的用于查询的参数
            //订单状态
            string orderstatus = ddlOrderStatus.SelectedValue;
            //关键词
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            //搜索的字段查询方式
            string searchfield = ddlSearchField.SelectedValue;
            //搜索方式
            string searchtype = "1";
            //日期
            string daterule = ddlDateRule.SelectedValue;
            //起始日期
            string begindate = txtBeginDate.Text.Trim();
            //结束日期
            string enddate = txtEndDate.Text.Trim();
            string querystr = "status=" + orderstatus
                + "&keywords=" + Server.UrlEncode(keywords)
                + "&searchfield=" + searchfield
                + "&seachtype=" + searchtype
                + "&begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&issearch=1";

            // A pagesize in the current URL is carried over so the page size survives the search.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                querystr = querystr + "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Redirect with endResponse true, so nothing after this runs.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + querystr, true);
        }
        #endregion

        protected void ddlOrderStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the status reruns the search straight away.
            btnSearch_Click(sender, e); //单击查询按钮
        }

        #region 加载有关订单状态下拉列表框的选项
        /// <summary>
        /// 加载有关订单状态下拉列表框的选项
        /// </summary>
        public void LoadOrderStatusItems()
        {
            // The first item has an empty value, which Page_Load treats as no status filter.
            ddlOrderStatus.Items.Add(new ListItem("订单状态", "")); //第1项
            List<string> itemList = OrderStatus.GetItems();
            string itemText;
            foreach (string itemValue in itemList)
            {
                // Each status value comes from OrderStatus.GetItems and its label from the
                // converter, so the list shows every status in that order.
                itemText = OrderStatusConverter.Convert_Value_ToText(itemValue);
                ddlOrderStatus.Items.Add(new ListItem(itemText, itemValue));
            }
        }
        #endregion

        /// <summary>
        /// Hands the base page the repeater it binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }

        private static string ToSqlStringLiteral(string value)
        {
            // Null passes through unchanged; otherwise each single quote becomes two.
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
