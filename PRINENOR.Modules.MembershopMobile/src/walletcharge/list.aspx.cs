/*
 * Lists the current shop's wallet charge records a page at a time and shows the totals for the
 * period. On the first GET, Page_Load builds a SQL filter scoped to ShopCode. By default the
 * filter shows today's charges; with issearch it uses the keyword and date range from the query
 * string. The count, filter and page size go into hidden fields for later paging requests, and the
 * charge and donation totals from GetTotalCharges go into ViewState. The LoadMainData override
 * loads the requested page with the newest RID first, binds myRepeater and returns its rendered
 * HTML.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Controls;

using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.Charge;
using PRINENOR.Modules.Membershop.Core.Business.Sale.Activity;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.BizComponents.Member.API;


namespace PRINENOR.Modules.MembershopMobile.walletcharge
{
    /// <summary>
    /// 编辑充值记录：表格式分页列表
    /// </summary>
    public partial class wallet_charge_editlist : BasePage_EditList_Pager_NoFresh_Model1
    {
        /// <summary>
        /// 本期总充值金额
        /// </summary>
        protected decimal TotalCharges
        {
            // The totals are kept in ViewState so that they survive postbacks.
            // Convert.ToDecimal(null) gives 0, so an unset total reads as 0.
            get { return Convert.ToDecimal(ViewState["TotalCharges"]); }
            set { ViewState["TotalCharges"] = value; }
        }

        /// <summary>
        /// 本期总赠送金额
        /// </summary>
        protected decimal TotalDonates
        {
            get { return Convert.ToDecimal(ViewState["TotalDonates"]); }
            set { ViewState["TotalDonates"] = value; }
        }

        #region Load
        private void Page_Load(object sender, System.EventArgs e)
        {
            #region 响应Ajax请求
            // Same Ajax dispatch as the page's normal load: "PageTo" writes the page and ends the
            // response, and any other act gets an error.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool ifExportXls = false;
                string resultXls = null;
                string result = string.Empty;

                switch (act)
                {
                    case "PageTo":
                        result = PageTo();
                        Response.Write(result);
                        Response.End();
                        break;
                    default:
                        resultXls = "未知的参数值：act=" + act;
                        break;
                }
                if (ifExportXls) { ResponseOk(); }
                else { ResponseError(resultXls); }
            }
            #endregion

            if (!this.Page.IsPostBack)
            {
                //保存当前页码
                base.SaveCurrentPageIndex(this.hfCurrPage);

                IfSearch = false;
                // Every filter starts with the logged-in shop's code, so records from other shops
                // never appear. Later clauses are appended with " AND ".
                SqlCondition = "Shop_Code='" + base.ShopCode + "'";

                if (Request.QueryString["issearch"] == null)
                {
                    //如果未明确指定筛选日期，则默认仅显示今天的充值记录
                    DateTime begindate = DateTime.Today;
                    string begindateStr = begindate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Charge_Date>='" + begindateStr + "'";
                    IfSearch = true;

                    ltStatDateRange.Text = "今天";
                }
                else
                {
                    //搜索关键字：姓名、手机号或业务单号
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchType = "1";
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchType))
                    {
                        // The keyword is matched as a substring of the name, the mobile number or
                        // the business number.
                        SqlCondition += " AND ([Name] LIKE '%" + keywords + "%' OR MobileNo LIKE '%" + keywords + "%' OR BizNo LIKE '%" + keywords + "%')";
                        this.txtKeywords.Text = keywords;
                        this.txtKeywords2.Text = keywords;
                        IfSearch = true;
                    }

                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        SqlCondition += " AND Charge_Date>='" + begindate + "'";
                        IfSearch = true;
                        ltStatDateRange.Text = DateTime.Parse(begindate).ToString("yyyy.MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                        // The accepted date is echoed back into the search box.
                        this.txtBeginDate.Text = begindate;
                    }

                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        DateTime temp = DateTime.Parse(enddate);
                        DateTime nextDay = temp.AddDays(1);
                        string nextDayStr = nextDay.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        // The end date is made exclusive of the next day so the whole end day is
                        // included. For example, an end date of the 5th becomes Charge_Date < the
                        // 6th.
                        SqlCondition += " AND Charge_Date<'" + nextDayStr + "'";
                        IfSearch = true;
                        ltStatDateRange.Text += " ~ " + DateTime.Parse(enddate).ToString("MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                        this.txtEndDate.Text = enddate;
                    }

                    // When the begin and end dates are the same, the label becomes "今天" if that
                    // text equals today in yyyy-MM-dd, otherwise a single MM.dd.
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

                // The count uses the same filter that the page queries will reuse through
                // hfSQLCondition.
                RdCnt = charge.GetDataListCnt(SqlCondition);
                PageCnt = GetPageCount(RdCnt, PageSize);

                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();

                //加载本期总金额
                decimal chargeAmtTotal = 0.0M;
                decimal donateAmtTotal = 0.0M;
                // The totals cover every record matching the filter, not only the page that is
                // shown.
                charge.GetTotalCharges(SqlCondition, out chargeAmtTotal, out donateAmtTotal);
                TotalCharges = chargeAmtTotal;
                TotalDonates = donateAmtTotal;
            }
        }
        #endregion

        #region Logic - LoadMainData
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                // On SQL Server 2000, RID is cast to int before sorting; on other versions it is
                // sorted as stored. Either way the highest RID comes first.
                string orderString = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";

                //加载充值记录
                DataTable dtb = charge.GetDataList(currPage, PageSize, SqlCondition, orderString);

                //更新分页控件
                BindDataAndPager(currPage, dtb);

                //渲染为HTML代码
                PRINENOR.Utils.Control ctl = new PRINENOR.Utils.Control();

                // The rendered HTML of the bound repeater becomes the Ajax response body. Any
                // exception returns false with its message instead.
                result = ctl.RenderControl(this.myRepeater);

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
        /// 重写属性
        /// </summary>
        protected override Repeater RpMainData
        {
            // Hands myRepeater to the base page as its main data repeater.
            get { return this.myRepeater; }
        }


        #region 组件对象
        /// <summary>
        /// One WalletCharge object serves the count, totals and page queries.
        /// </summary>
        PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge charge = new Modules.Membershop.Core.Business.Charge.WalletCharge();
        #endregion

    }
}
