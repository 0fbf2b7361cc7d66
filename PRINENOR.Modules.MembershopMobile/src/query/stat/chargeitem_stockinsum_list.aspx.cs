/*
 * Shows a stock-in summary per charge item for the current shop over a date range, with an
 * optional item-name keyword and a total amount. On first load Page_Load builds the SQL condition,
 * runs the summary query once to count its rows, and saves the condition, row count, a page count
 * of one and the page size in hidden fields. A later request with act=PageTo goes through PageTo,
 * which is expected to reach LoadMainData. LoadMainData runs the same query again, sums
 * TotalAmount into ViewState, binds the whole result to rpMain and returns its HTML, so the list
 * always fits on one page.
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

using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop;
using PRINENOR.Modules.Membershop.Core;

using PRINENOR.BizComponents;
using PRINENOR.BizComponents.SystemBasic;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.CommonEntities.Models;
using PRINENOR.BizComponents.Member;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.Membershop.WebBase;

using PRINENOR.Modules.Membershop.Core.Business.Query;

namespace PRINENOR.Modules.MembershopMobile.query.stat
{
    /// <summary>
    /// The page's controls are declared by hand as protected fields below, and each field name must
    /// match a control id in the markup for ASP.NET to assign it.
    /// </summary>
    public class chargeitem_stockinsum_list : PRINENOR.Modules.MembershopMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        #region 全局

        #region 页面控件

        protected HtmlForm Form1;
        protected Literal ltStatDateRange;
        protected PRINENOR.Controls.TextBox txtKeywords;
        protected Repeater rpMain;
        protected HiddenField hfRdCnt;
        protected HiddenField hfPageSize;
        protected HiddenField hfPageCnt;
        protected HiddenField hfCurrPage;
        protected HiddenField hfSQLCondition;
        protected HiddenField hfCustomArgs;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected PRINENOR.Controls.TextBox txtKeywords2;

        #endregion

        #region 模块级全局变量

        /// <summary>
        /// One Stat instance serves both the row count in Page_Load and the rows in LoadMainData.
        /// </summary>
        Stat statObj = new Stat();

        #endregion

        #region 统计相关属性

        public decimal TotalAmount
        {
            // ViewState keeps the sum across postbacks; a missing entry converts to 0.
            get { return Convert.ToDecimal(ViewState["TotalAmount"]); }
            set { ViewState["TotalAmount"] = value; }
        }
        #endregion

        #endregion

        #region 页面级通用事件

        #region Page_Load(页面加载事件) 构造本页SQL条件并存储到ViewState
        /// <summary>
        /// 页面加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e)
        {
            #region 获取文件参数

            string actionstring = base.Request.QueryString["act"];

            #endregion

            #region 处理 分页按钮 的回调

            // A non-empty act means a callback request, which is answered directly instead of
            // building the page.
            if (!string.IsNullOrEmpty(actionstring))
            {
                #region 初始化变量

                bool ifSucceed = false;
                string message = null;
                string result = string.Empty;

                #endregion

                //根据不同操作执行各自代码
                switch (actionstring)
                {
                    #region 处理 分页按钮 的回调
                    case "PageTo":
                        //对回调响应后待显示的数据进行构造
                        result = PageTo();

                        //将结果响应回浏览器(为了确保响应正确的值应当在此处直接返回，不需要显示调回Form上原来的回调显示函数中)
                        base.Response.Write(result);
                        // Response.End ends the request, so for PageTo neither the break nor the
                        // result handling below runs.
                        base.Response.End();
                        break;
                    #endregion

                    #region 未知 的回调
                    default:
                        // Unknown actions fall through to ResponseError, since ifSucceed stays
                        // false throughout this method.
                        message = "未知的参数值：act=" + actionstring;
                        break;
                    #endregion
                }

                //执行最后统一处理
                if (ifSucceed)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(message);
                }
            }
            #endregion

            #region 正常初始化一个显示界面

            else
            {
                //不是页面回传时执行的代码部分(仅初次载入页面时执行的代码)
                if (!this.Page.IsPostBack)
                {
                    //记录初始页码到ViewState
                    base.SaveCurrentPageIndex(hfCurrPage);

                    //获取传入的查询条件数据
                    IfSearch = true;          //设置所有情况下都显示列表，而不进入搜索显示模式

                    #region 自定义条件
                    //构造基本的查询条件
                    SqlCondition = "Shop_Code='" + base.ShopCode + "'";
                    #endregion

                    #region 外部传入查询条件

                    // Without issearch the range defaults to the current month, from the 1st
                    // through today.
                    if (base.Request.QueryString["issearch"] == null)
                    {
                        #region 本月

                        // Midnight on the first day of the current month.
                        System.DateTime monthStart = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                        System.DateTime now = DateTime.Today;

                        // The date boxes show the same default range the condition uses, so a
                        // later search starts from it.
                        this.txtBeginDate.Text = DateHelper.GetShortDateString(monthStart);
                        this.txtEndDate.Text = DateHelper.GetShortDateString(now);

                        //重写SqlCondition条件语句(供导出数据使用)
                        string beginDate = monthStart.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        // The upper bound is the day after today with less-than, so every time on
                        // today is included; on the 20th the condition reads Check_Date on or
                        // after the 1st and before the 21st.
                        string endDate = now.AddDays(+1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition = SqlCondition + " AND Check_Date>='" + beginDate + "' AND Check_Date<'" + endDate + "'";

                        // The label reads "MM.dd ~ MM.dd", from the 1st of the month to today.
                        this.ltStatDateRange.Text = DateHelper.GetShortDateString(monthStart, "MM.dd") + " ~ " + DateHelper.GetShortDateString(now, "MM.dd");

                        #endregion
                    }
                    else
                    {
                        #region 模糊搜索条件

                        string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                        string searchField = "1";

                        if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                        {
                            // The item name is matched as a substring, and single quotes are
                            // doubled as SQL literal escaping, so a quote in the keyword stays
                            // part of the matched text.
                            SqlCondition += " AND (Item_Name LIKE '%" + keywords.Replace("'", "''") + "%')";
                            txtKeywords.Text = keywords;
                            IfSearch = true;

                            this.txtKeywords.Text = keywords;
                            this.txtKeywords2.Text = keywords;
                        }
                        #endregion

                        #region 时间条件

                        string beginTime = Request.QueryString["begindate"];
                        // The start value is re-formatted with hours, minutes and seconds, so any
                        // time given in the query string is kept in the inclusive lower bound.
                        if (!string.IsNullOrEmpty(beginTime) && DataValidator.IsDateTime(beginTime))
                        {
                            //重写SqlCondition条件语句(供导出数据使用)
                            SqlCondition = SqlCondition + " AND Check_Date>='" + DateTime.Parse(beginTime).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                            this.txtBeginDate.Text = beginTime;
                            // The label begins with the start day; the end-date branch appends to
                            // it.
                            this.ltStatDateRange.Text = DateHelper.GetShortDateString(DateTime.Parse(beginTime), "MM.dd");
                        }
                        string endTime = Request.QueryString["enddate"];
                        if (!string.IsNullOrEmpty(endTime) && DataValidator.IsDateTime(endTime))
                        {
                            //重写SqlCondition条件语句(供导出数据使用)
                            System.DateTime endDay = DateTime.Parse(endTime);
                            // Adding one day and using less-than takes in all of the end day: an
                            // end of the 5th gives Check_Date before midnight on the 6th.
                            string dayAfterEndString = endDay.AddDays(+1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                            SqlCondition = SqlCondition + " AND Check_Date<'" + dayAfterEndString + "'";
                            this.txtEndDate.Text = endTime;
                            this.ltStatDateRange.Text = this.ltStatDateRange.Text + " ~ " + DateHelper.GetShortDateString(DateTime.Parse(endTime), "MM.dd");
                        }

                        // When start equals end the label collapses to one day; the comparison is
                        // textual, so only a yyyy-MM-dd value matching today's string reads as
                        // today.
                        if (!string.IsNullOrEmpty(beginTime) && beginTime.Equals(endTime) && DataValidator.IsDateTime(beginTime))
                        {
                            if (beginTime.Equals(DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)))
                            {
                                this.ltStatDateRange.Text = "今天";
                            }
                            else
                            {
                                this.ltStatDateRange.Text = DateHelper.GetShortDateString(DateTime.Parse(beginTime), "MM.dd");
                            }
                        }
                        #endregion
                    }
                    #endregion

                    #region 查询基础数据

                    // Runs the full summary query only to count rows; LoadMainData fetches the
                    // rows again.
                    RdCnt = statObj.GetChargeItemStockInSumDataList(SqlCondition).Rows.Count;
                    // Fixed at one page because LoadMainData binds the whole result rather than a
                    // slice of it.
                    PageCnt = 1;

                    #endregion

                    #region 存储数据
                    // Saved for the client so PageTo callbacks rebuild the list with the same
                    // condition.
                    hfSQLCondition.Value = SqlCondition;
                    hfRdCnt.Value = RdCnt.ToString();
                    hfPageCnt.Value = PageCnt.ToString();
                    hfPageSize.Value = PageSize.ToString();
                    #endregion
                }
            }
            #endregion
        } 
        #endregion

        #endregion

        #region 加载列表页面的主表数据，不同页面视情况会不同

        #region LoadMainData(根据条件加载页面需要的主表数据) 根据条件加载页面需要的主表数据
        /// <summary>
        /// 根据条件加载页面需要的主表数据
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页显示的数量</param>
        /// <param name="sqlCondition">传入的外部条件</param>
        /// <param name="result">出错时返回的出错信息</param>
        /// <returns>是否成功</returns>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;

            try
            {
                // Every summary row is loaded on each call, using the page's SqlCondition;
                // currPage and pageSize do not narrow the query.
                DataTable dtbList = statObj.GetChargeItemStockInSumDataList(SqlCondition);

                #region 统计数据
                // With no rows the sum is skipped and TotalAmount keeps its earlier ViewState
                // value, or 0 if it was never set.
                if (dtbList != null && dtbList.Rows.Count > 0)
                {
                    // DataTable.Compute adds the TotalAmount column over all rows: rows of 120 and
                    // 30.5 give 150.5.
                    TotalAmount = Convert.ToDecimal(dtbList.Compute("SUM(TotalAmount)", ""));
                }
                #endregion

                // The full table is bound; currPage goes to the pager, which here has only one
                // page.
                BindDataAndPager(currPage, dtbList);

                //将列表数据回传为html
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);

                return true;
            }
            catch (Exception ex)
            {
                // The exception message becomes the callback result and false tells the caller the
                // load failed.
                result = ex.Message;
                return false;
            }
        } 
        #endregion

        #region Main列表相关Input元素列表确定

        /// <summary>
        /// Main列表相关Input元素列表确定
        /// </summary>
        protected override Repeater RpMainData
        {
            // Points the base page at rpMain as the repeater holding the main list.
            get { return rpMain; }
        }
        #endregion

        #endregion
    }
}
