/*
 * Paged list of the current shop's stocktaking bills, with keyword and date search and a cancel
 * action. The search state lives in the query string. btnSearch_Click redirects with keywords,
 * searchfield, begindate, enddate, daterule and any pagesize. On that first GET, Page_Load
 * rebuilds SqlCondition from these values, restores the inputs and stores the matching count in
 * RdCnt. Paging requests reach Act as PageTo, which loads one page with GetStocktakingBillDataList
 * and returns the rendered repeater. Cancel cancels exactly one selected bill.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Globalization;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models;

using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_stocktakingbill_editlist : BasePage_EditList_Pager_NoFresh
    {
        Core.Business.Goods.Stocktaking stocktaking = new Core.Business.Goods.Stocktaking();

        // 请在页面加载事件或其它时机处，设置这几个属性的值：
        //    IfSearch
        //    SqlCondition
        //    OrderBy
        //    RdCnt
        #region 页面加载
        private void Page_Load(object sender, EventArgs e)
        {
            // The condition, order and count are built only on the first GET. Every search arrives
            // as a fresh GET because of the redirect in btnSearch_Click.
            if (!Page.IsPostBack)
            {
                base.SaveCurrentPageIndex(this.hfCurrPage);
                this.IfSearch = false;
                // Every condition starts scoped to the current shop code, so each later clause is
                // appended with " AND".
                this.SqlCondition = "Shop_Code='" + base.ShopCode + "'";
                this.OrderBy = "RID DESC";

                #region 处理搜索
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                // Keyword search applies only when both values are present. Searchfield "1" maps
                // to Bill_No, "2" to Operator_Name, and anything else throws. Example: keywords
                // "abc" with searchfield "1" appends " AND Bill_No LIKE '%abc%'".
                if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                {
                    this.SqlCondition += " AND";

                    this.txtKeyWords.Text = keywords;

                    string dbSearchField = "";
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        if (searchField == "1")
                        {
                            dbSearchField = "Bill_No";
                        }
                        else if (searchField == "2")
                        {
                            dbSearchField = "Operator_Name";
                        }
                        else
                            throw new Exception("未知的searchField:" + searchField);
                    }
                    this.SqlCondition += " " + dbSearchField;

                    // matchStyle is fixed to "1" here, so the LIKE branch is the one taken.
                    string matchStyle = "1";      // 1：模糊匹配。2：精确匹配
                    if (!string.IsNullOrEmpty(matchStyle))
                    {
                        // 用户选定了匹配模式
                        if (matchStyle == "1")  // 模糊匹配
                            this.SqlCondition += " LIKE '%" + keywords + "%'";
                        else if (matchStyle == "2") // 精确匹配
                            this.SqlCondition += " ='" + keywords + "'";
                    }
                    else                   // 未指定搜索模式，以模糊匹配处理
                    {
                        this.SqlCondition += " LIKE '%" + keywords + "%'";
                    }

                    // FindByValue returns null for an unknown value, and setting Selected on it
                    // throws. The empty catch then leaves the dropdown with nothing selected.
                    try
                    {
                        ddlSearchField.ClearSelection();
                        ddlSearchField.Items.FindByValue(searchField).Selected = true;
                    }
                    catch { }

                    this.IfSearch = true;
                }
                #endregion

                #region 处理日期范围
                // The begin date is an inclusive lower bound on Create_Date. It is applied only
                // when DataValidator accepts the text as a date.
                string begindate = Request.QueryString["begindate"];
                if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                {
                    this.SqlCondition += " AND Create_Date>='" + begindate + "'";
                    this.txtBeginDate.Text = begindate;
                    this.IfSearch = true;
                }

                string enddate = Request.QueryString["enddate"];
                if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                {
                    // The end day is made inclusive by using the start of the following day as an
                    // exclusive bound. An end value of day D becomes Create_Date < D+1, which
                    // keeps records from any time on D.
                    DateTime dt = DateTime.Parse(enddate);
                    // The invariant culture and the yyyy-MM-dd pattern keep the bound's text
                    // format independent of the server's culture.
                    string endday = dt.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Create_Date<'" + endday + "'";

                    this.txtEndDate.Text = enddate;
                    this.IfSearch = true;
                }

                // daterule only restores the dropdown selection and does not change the condition.
                string daterule = context.GetStringFromQueryString("daterule");
                if (!string.IsNullOrEmpty(daterule))
                {
                    try
                    {
                        this.ddlDateRule.ClearSelection();
                        this.ddlDateRule.Items.FindByValue(daterule).Selected = true;
                    }
                    catch { }
                }

                #endregion

                // RdCnt holds the total number of bills matching the final condition, apart from
                // the rows of any one page.
                this.RdCnt = stocktaking.GetStockingBillDataListCnt(this.SqlCondition);
            }
        }
        #endregion

        #region 加载主数据
        /// <summary>
        /// Loads page currPage, PageSize rows long, using the stored condition and order, then
        /// binds both the rows and the pager. On failure it puts the message in result and returns
        /// false, so Act sends no markup.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // 排序字段
                string sortField = this.OrderBy;

                // 将数据绑定到数据输出控件上
                DataTable dt = stocktaking.GetStocktakingBillDataList(currPage, PageSize, this.SqlCondition, sortField);
                BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 执行交互的入口

        /// <summary>
        /// PageTo needs a numeric pageIndex, since int.Parse throws otherwise. Other actions expect
        /// customArg as "ids$pageIndex", with the ids comma-separated.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")     // 翻页查询动作
            {
                if (!LoadMainData(int.Parse(pageIndex)))
                    return;

                string htmlstr = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                this.result = htmlstr;
                return;
            }

            string pageIndexOri = customArg.Split('$')[1];   // 当前页索引
            string ids = customArg.Split('$')[0];   // 选中的记录Id
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!"); Response.End();
            }
            string[] idAry = ids.Split(',');

            // Only one bill can be cancelled per request. "7,9$1" is refused with a message, while
            // "7$1" cancels bill 7. A false result from CancelStocktaking reports its log text.
            if (actName == "Cancel")
            {
                if (idAry.Length > 1)
                {
                    this.result = "每次只能选中一项进行操作！";
                    return;
                }
                try
                {
                    string log = null;
                    bool result_api = stocktaking.CancelStocktaking(int.Parse(ids), out log);
                    if (!result_api)
                    {
                        this.result = "取消失败：" + log;
                    }
                    else
                        this.result = "取消成功！";
                }
                catch (Exception ex)
                {
                    this.result = "取消失败：" + ex.Message;
                }
            }
        }
        #endregion

        #region ShowCancelIcon
        /// <summary>
        /// Returns no cancel link for status "3" or "4". Any other status gets a link that calls
        /// the page's cancel script with the key.
        /// </summary>
        public string ShowCancelIcon(string key, string status)
        {
            switch (status)
            {
                case "4":    // 已作废  或
                case "3":    // 已完成
                    return "";
                default:
                    return "<a href=\"#\" onclick=\"javascript:cancel('" + key + "');\"><img src=\"/admin/icons/undo.png\" alt=\"\"/></a>";
            }
        }
        #endregion

        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }

        #region Button事件处理
        /// <summary>
        /// Builds the query string for a new search. A keyword equal to the tooltip placeholder
        /// counts as empty, and only the keyword is URL-encoded. pagesize is carried over when the
        /// current URL has one.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string txtSearchKeys = txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : txtKeyWords.Text.Trim();

            string searchField = ddlSearchField.SelectedValue;
            string daterule = ddlDateRule.SelectedValue;
            string begindate = ((TextBox)this.txtBeginDate).Text.Trim();
            string enddate = ((TextBox)this.txtEndDate).Text.Trim();

            string parms = "keywords=" + Server.UrlEncode(txtSearchKeys) + "&searchfield=" + searchField
                + "&begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule;
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
                parms += "&pagesize=" + Request.QueryString["pagesize"];

            // The redirect turns the postback into a GET, so Page_Load takes its first-load path
            // and rebuilds SqlCondition from the new query values.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + parms, true);
        }
        #endregion
    }
}
