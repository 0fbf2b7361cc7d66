/*
 * Lists products ranked by sales for a date range, with paging through an ajax path. A request
 * with act=PageTo returns only the rendered rows. Any other act value ends in an error response.
 * On the first GET the page stores the filter, the sort and the paging state in view state and
 * hidden fields. It does not load data at that point. Later, LoadMainData receives a page number
 * and the condition, checks the sort text against a pattern, fetches the whole ranking, sums
 * TotalCharges, and returns the repeater rendered as HTML.
 */
using System;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.Core.Business.Query;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Globalization;


namespace PRINENOR.Modules.MembershopMobile.query.shop
{
    public partial class product_salerank_list : PRINENOR.Modules.MembershopMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        #region Private Methods

        Stat statObj = new Stat();

        #endregion

        #region

        /// <summary>
        /// 货品分类
        /// </summary>
        protected string ItemCategory
        {
            get
            {
                // Set to an empty string on the first load. Reading it before anything is stored
                // throws a NullReferenceException from ToString.
                return ViewState["ItemCategory"].ToString();
            }
            set
            {
                ViewState["ItemCategory"] = value;
            }
        }

        /// <summary>
        /// 总金额
        /// </summary>
        public decimal TotalAmount
        {
            get
            {
                // Convert.ToDecimal of a missing view state entry gives 0.
                return Convert.ToDecimal(ViewState["TotalAmount"]);
            }
            set
            {
                ViewState["TotalAmount"] = value;
            }
        }

        #endregion

        #region  页面原始载入

        private void Page_Load(object sender, System.EventArgs e)
        {
            //Act判断，适应ajax请求
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // No case in this switch sets this to true, so every act other than PageTo reaches
                // ResponseError.
                bool operateSuccess = false;
                string errorInfo = null;
                string result = string.Empty;
                switch (act)
                {
                    case "PageTo":
                        {
                            // The text from PageTo becomes the whole response body, and
                            // Response.End stops the rest of the page.
                            result = this.PageTo();
                            Response.Write(result);
                            Response.End();

                            return;
                        }
                    default:
                        {
                            errorInfo = "未知的参数值：act=" + act;
                            break;
                        }
                }

                if (operateSuccess)
                {
                    base.ResponseOk();
                }
                else
                {
                    base.ResponseError(errorInfo);
                }
                return;
            }
            //End Act判断，适应ajax请求

            if (!this.Page.IsPostBack)
            {
                //保存当前的页面地址，作为前一页地址
                base.SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = true;//是否执行了搜索逻辑
                this.ItemCategory = string.Empty;
                // The default sort is highest sales first, with product code breaking ties.
                this.OrderBy = "TotalCharges DESC,Product_Code ASC";//默认按销量倒序排列
                this.TotalAmount = 0;
                this.SqlCondition = "1>0";

                // Without issearch the range runs from the first of the current month through
                // today.
                if (Request.QueryString["issearch"] == null)
                {
                    DateTime now = DateTime.Today;

                    DateTime firstDayMonth = new DateTime(now.Year, now.Month, 1);
                    DateTime lastDayMonth = DateTime.Today;

                    txtBeginDate.Text = firstDayMonth.ToString("yyyy-MM-dd");
                    txtEndDate.Text = lastDayMonth.ToString("yyyy-MM-dd");


                    // The upper bound is tomorrow with a strict less-than. Example: on the 15th
                    // the filter covers the 1st through the 15th, with Create_Date<'…-16'.
                    string EndDateStr = now.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    this.SqlCondition += " AND Create_Date>='" + txtBeginDate.Text + "' AND Create_Date<'" + EndDateStr + "'";

                    ltStatDateRange.Text = DateHelper.GetShortDateString(firstDayMonth, "MM.dd") + " ~ " + DateHelper.GetShortDateString(lastDayMonth, "MM.dd");
                }
                else
                {
                    //按时间段
                    string strBeginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(strBeginDate) && DataValidator.IsDateTime(strBeginDate))
                    {
                        this.SqlCondition += " AND Create_Date>='" + strBeginDate + "'";
                        txtBeginDate.Text = strBeginDate;
                        // The begin part of the label uses "yyyy.MM.dd", while the end part below
                        // uses "MM.dd".
                        ltStatDateRange.Text = DateTime.Parse(strBeginDate).ToString("yyyy.MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                    }

                    string strEndDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(strEndDate) && DataValidator.IsDateTime(strEndDate))
                    {
                        DateTime dtEndDate = DateTime.Parse(strEndDate);
                        DateTime dt = dtEndDate.AddDays(1);
                        string EndDateStr = dt.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.SqlCondition += " AND Create_Date<'" + EndDateStr + "'";
                        txtEndDate.Text = strEndDate;
                        ltStatDateRange.Text += " ~ " + DateTime.Parse(strEndDate).ToString("MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                    }

                    // When begin and end are written identically, the label shows one day, or "今天"
                    // when that day is today.
                    if (!string.IsNullOrEmpty(strBeginDate) && strBeginDate.Equals(strEndDate) && DataValidator.IsDateTime(strBeginDate))
                    {
                        if (strBeginDate.Equals(DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)))
                        {
                            ltStatDateRange.Text = "今天";
                        }
                        else
                        {
                            ltStatDateRange.Text = DateTime.Parse(strBeginDate).ToString("MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }

                    //其他参数
                    string category = SecurityHelper.FiltrateSqlInjectionCharacters(this.context.GetStringFromQueryString("category"));
                    long categoryId;
                    // The category is used only when it parses as a long, and only the number goes
                    // into the filter. Example: "12" adds " AND Product_Category=12".
                    if (!string.IsNullOrEmpty(category) && long.TryParse(category, NumberStyles.Integer, CultureInfo.InvariantCulture, out categoryId))
                    {
                        this.SqlCondition += " AND Product_Category=" + categoryId.ToString(CultureInfo.InvariantCulture);
                    }

                    string orderby = this.context.GetStringFromQueryString("orderby");
                    orderby = SecurityHelper.FiltrateSqlInjectionCharacters(orderby);
                    if (!string.IsNullOrEmpty(orderby))
                    {
                        // In the query string, "|" separates the field from its direction.
                        // Example: "TotalCharges|ASC" becomes "TotalCharges ASC".
                        this.OrderBy = orderby.Replace("|", " ");
                    }
                }

                if (string.IsNullOrEmpty(this.OrderBy))
                {
                    this.OrderBy = "TotalCharges DESC";
                }

                this.RdCnt = 0;
                this.PageCnt = 1;

                // These hidden fields carry the condition, the counts, the page size and the sort
                // text to the page, so later paging requests can use them.
                this.hfSQLCondition.Value = SqlCondition;
                this.hfRdCnt.Value = RdCnt.ToString();
                this.hfPageCnt.Value = PageCnt.ToString();
                this.hfPageSize.Value = this.PageSize.ToString();
                this.hfCustomArgs.Value = OrderBy;
            }
        }

        #endregion

        #region 绑定相关数据

        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                string customArgs = Request["customArgs"];
                // Only a comma-separated list of names, each with an optional ASC or DESC, passes
                // this check. Anything else, such as text with quotes or parentheses, falls back
                // to TotalCharges DESC. Example: "TotalCharges DESC,Product_Code ASC" passes.
                if (!string.IsNullOrEmpty(customArgs) && !System.Text.RegularExpressions.Regex.IsMatch(customArgs, @"^\s*[\w\.\[\]]+(\s+(ASC|DESC))?(\s*,\s*[\w\.\[\]]+(\s+(ASC|DESC))?)*\s*$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    customArgs = "TotalCharges DESC";
                }

                //获取数据
                DataTable dt = this.statObj.Get_Product_SaleRank_DataList(sqlCondition, customArgs);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // RdCnt and TotalAmount cover every row the query returned, not just the
                    // current page. With no rows both keep their earlier values.
                    this.RdCnt = dt.Rows.Count;
                    // If every TotalCharges is DBNull, SUM gives DBNull and Convert.ToDecimal
                    // throws. The catch below then returns false.
                    this.TotalAmount = Convert.ToDecimal(dt.Compute("SUM(TotalCharges)", ""));
                }
                base.BindDataAndPager(currPage, dt);
                // The repeater is rendered to an HTML string. That string is the ajax result.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return true;
            }
            catch (Exception exp)
            {
                // On failure the exception message takes the place of the HTML, and false is
                // returned.
                result = exp.Message;
                return false;
            }
        }

        /// <summary>
        /// Gives the base paging class the repeater it binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }

        #endregion

    }
}
