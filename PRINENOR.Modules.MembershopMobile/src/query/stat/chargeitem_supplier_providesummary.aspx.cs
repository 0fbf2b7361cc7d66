/*
 * Lists a shop's per-supplier summary of charge items over a date range, with paging from its base
 * page class. On first load, Page_Load builds SqlCondition from the shop code and the date query
 * values and checks the sort order. It then counts the rows once and stores the condition, counts,
 * page size and sort in hidden fields for the client script. Requests with act=PageTo are answered
 * by base.PageTo. The LoadMainData override sums quantity and amount into ViewState and returns
 * the repeater rendered as HTML.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Text.RegularExpressions;
using System.Web.Configuration;
using System.Security.Cryptography;

using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

using PRINENOR.FX.Core;
using PRINENOR.FX.Log;

using PRINENOR.Utils;
using PRINENOR.Controls;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Query;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.BizComponents.SystemBasic.DataInterface;


namespace PRINENOR.Modules.MembershopMobile.query.stat
{
    /// <summary>
    /// 供应商计价品劳务提成汇总列表
    /// </summary>
    public partial class chargeitem_supplier_providesummary : MembershopMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        /// <summary>
        /// 计价品劳务提成汇总业务对象
        /// </summary>
        Stat statObj = new Stat();


        /// <summary>
        /// 总数量
        /// </summary>
        public decimal TotalQuantity
        {
            // ViewState holds null before the first set, and Convert.ToDecimal(null) gives 0, so
            // both totals read 0 until LoadMainData stores them.
            get { return Convert.ToDecimal(this.ViewState["TotalQuantity"]); }
            set { this.ViewState["TotalQuantity"] = value; }
        }

        /// <summary>
        /// 总金额
        /// </summary>
        public decimal TotalAmount
        {
            get { return Convert.ToDecimal(this.ViewState["TotalAmount"]); }
            set { this.ViewState["TotalAmount"] = value; }
        }


        private void Page_Load(object sender, EventArgs e)
        {
            #region ajax方法
            //PageName:act
            string act = base.Request.QueryString["act"];
            // Any act value replaces normal page rendering; only PageTo is handled, and it writes
            // the pager result and ends the response.
            if (!string.IsNullOrEmpty(act))
            {
                bool isSuccess = false;
                string errorInfo = null;
                string strResult = string.Empty;
                switch (act)
                {
                    case "PageTo":
                        strResult = base.PageTo();
                        base.Response.Write(strResult);
                        this.Response.End();
                        return;
                    default:
                        errorInfo = "未知的参数值：act=" + act;
                        break;
                }

                // isSuccess is never set to true on this path, so an unknown act always ends in
                // ResponseError naming that value.
                if (isSuccess)
                    this.ResponseOk();
                else
                    this.ResponseError(errorInfo);
                return;
            }
            #endregion

            if (!this.Page.IsPostBack)
            {
                base.SaveCurrentPageIndex(this.hfCurrPage);

                IfSearch = true;

                // The shop code starts every condition, so each date clause after it is appended
                // with AND.
                SqlCondition = "Shop_Code='" + this.ShopCode + "'";
                OrderBy = "TotalAmount DESC";

                #region 查询条件

                //默认查询本月的数据
                if (Request.QueryString["issearch"] == null)
                {
                    // The default range runs from the start of the month to today: on the 15th it
                    // covers the 1st through the 15th.
                    var startDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                    var endDate = DateTime.Today;

                    this.txtBeginDate.Text = PRINENOR.Utils.DateHelper.GetShortDateString(startDate);
                    this.txtEndDate.Text = PRINENOR.Utils.DateHelper.GetShortDateString(endDate);

                    var beginDateStr = startDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The end bound is the day after today and is compared with <, so records from
                    // any time on the end day are included.
                    var endDateStr = endDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                    SqlCondition += " AND Check_Date>='" + beginDateStr + "' AND Check_Date<'" + endDateStr + "'";

                    this.ltStatDateRange.Text = PRINENOR.Utils.DateHelper.GetShortDateString(startDate, "MM.dd")
                      + " ~ " + PRINENOR.Utils.DateHelper.GetShortDateString(endDate, "MM.dd");
                }
                else
                {
                    var beginDate = base.Request.QueryString["begindate"];   //查询条件：起始时间
                    var endDate = base.Request.QueryString["enddate"];       //查询条件：截至时间

                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        // A begin value that has a time part keeps that time; a plain date starts
                        // at midnight.
                        SqlCondition += " AND Check_Date>='" + DateTime.Parse(beginDate).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "'";
                        this.txtBeginDate.Text = beginDate;
                        this.ltStatDateRange.Text = PRINENOR.Utils.DateHelper.GetShortDateString(DateTime.Parse(beginDate), "MM.dd");
                    }
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        var endDay = DateTime.Parse(endDate);
                        // As in the default range, the end date becomes an exclusive bound one day
                        // later.
                        var endDateStr = endDay.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        SqlCondition += " AND Check_Date<'" + endDateStr + "'";
                        this.txtEndDate.Text = endDate;
                        // The label is appended to, so with only an end date it reads " ~ MM.dd"
                        // with no start.
                        this.ltStatDateRange.Text += " ~ " + PRINENOR.Utils.DateHelper.GetShortDateString(DateTime.Parse(endDate), "MM.dd");
                    }

                    // When begin and end are the same string, the range label collapses to one
                    // day. It shows the today text only when the string exactly matches today's
                    // yyyy-MM-dd form, so any other spelling of the same day shows the date
                    // instead.
                    if (!string.IsNullOrEmpty(beginDate)
                        && beginDate.Equals(endDate)
                        && PRINENOR.Utils.DataValidator.IsDateTime(beginDate))
                    {
                        if (beginDate.Equals(DateTime.Today.ToString("yyyy-MM-dd",
                            System.Globalization.CultureInfo.InvariantCulture)))
                        {
                            this.ltStatDateRange.Text = "今天";
                        }
                        else
                        {
                            this.ltStatDateRange.Text = PRINENOR.Utils.DateHelper.GetShortDateString(DateTime.Parse(beginDate), "MM.dd");
                        }
                    }

                    //排序方式
                    var orderby = context.GetStringFromQueryString("orderby");
                    // The query passes the sort with pipes in place of spaces, so TotalAmount|DESC
                    // becomes TotalAmount DESC; a value that fails IsValidOrderBy leaves the
                    // default TotalAmount DESC.
                    if (!string.IsNullOrEmpty(orderby) && IsValidOrderBy(orderby.Replace("|", " ")))
                    {
                        OrderBy = orderby.Replace("|", " ");
                    }
                }
                #endregion

                // Stored back in pipe form, so the client sees the same format the query string
                // uses.
                this.hfOrderBy.Value = OrderBy.Replace(" ", "|");

                // The whole summary is fetched only to count its rows. PageCnt is fixed at 1, so
                // all rows count as a single page.
                RdCnt = this.statObj.GetChargeItemSupplierProvideSummaryDataList(SqlCondition, OrderBy).Rows.Count;
                PageCnt = 1;

                // These hidden fields expose the condition, counts, page size and sort to the
                // client script.
                this.hfSQLCondition.Value = SqlCondition;
                this.hfRdCnt.Value = RdCnt.ToString();
                this.hfPageCnt.Value = PageCnt.ToString();
                this.hfPageSize.Value = PageSize.ToString();
                this.hfCustomArgs.Value = OrderBy;
            }
        }


        /// <summary>
        /// 加载主体数据
        /// </summary>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                // Request searches the query string, form, cookies and server variables in turn.
                // An empty value passes through unchanged, while a non-empty value that fails
                // validation is replaced by the default sort.
                string customArgs = Request["customArgs"];
                if (!string.IsNullOrEmpty(customArgs) && !IsValidOrderBy(customArgs))
                {
                    customArgs = "TotalAmount DESC";
                }
                var dtTmp = this.statObj.GetChargeItemSupplierProvideSummaryDataList(SqlCondition, customArgs);

                // With no rows the totals stay as they were, which is 0 on a fresh ViewState.
                if (dtTmp != null && dtTmp.Rows.Count > 0)  //合计
                {
                    this.TotalQuantity = Convert.ToDecimal(dtTmp.Compute("SUM(TotalQuantity)", ""));
                    this.TotalAmount = Convert.ToDecimal(dtTmp.Compute("SUM(TotalAmount)", ""));
                }

                base.BindDataAndPager(currPage, dtTmp);

                PRINENOR.Utils.Control control = new PRINENOR.Utils.Control();
                // The bound repeater is rendered to an HTML string and handed back through result.
                result = control.RenderControl(this.rpMain);
                return true;
            }
            catch (Exception ex)
            {
                // On failure the exception message becomes the result, and false tells the caller
                // that loading failed.
                result = ex.Message;
                return false;
            }
        }


        /// <summary>
        /// 排序表达式是否只含字段名和排序方向
        /// </summary>
        private static bool IsValidOrderBy(string orderBy)
        {
            // Accepts comma-separated column names, each optionally followed by exactly one space
            // and ASC or DESC, ignoring case. "TotalAmount desc, TotalQuantity" passes, while two
            // spaces before DESC or any other character fails.
            return !string.IsNullOrEmpty(orderBy)
                && Regex.IsMatch(orderBy, @"^\w+( (ASC|DESC))?(\s*,\s*\w+( (ASC|DESC))?)*$", RegexOptions.IgnoreCase);
        }


        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            // Gives the base class the repeater that it binds and renders.
            get { return this.rpMain; }
        }
    }
}
