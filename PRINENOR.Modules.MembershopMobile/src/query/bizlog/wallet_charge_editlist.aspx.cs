/*
 * Lists a shop's wallet charge records with paging, in one of two modes chosen by the act query
 * value. A plain first visit builds a WHERE condition limited to the current shop, using either
 * today's date or the keywords and date range in the query string. It then counts the matching
 * rows, writes the condition and paging figures into hidden fields, and keeps the charge and
 * donation totals in view state. An act=PageTo request writes PageTo's output and ends the
 * response. LoadMainData supplies one page of rows from the WalletCharge object, rendered through
 * the repeater.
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
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.BizComponents.SystemBasic.DataInterface;

namespace PRINENOR.Modules.MembershopMobile.query.bizlog
{
    /// <summary>
    /// 充值消费记录
    /// </summary>
    public partial class wallet_charge_editlist : MembershopMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        #region 视图状态
        /// <summary>
        /// 获取或设置总交易额
        /// </summary>
        protected decimal TotalCharges
        {
            // Convert.ToDecimal of a missing view-state entry (null) gives 0, so the total reads
            // as zero until Page_Load stores it.
            get { return Convert.ToDecimal(ViewState["TotalCharges"]); }
            set { ViewState["TotalCharges"] = value; }
        }

        /// <summary>
        /// 获取或设置总打赏费额
        /// </summary>
        protected decimal TotalDonates
        {
            // Same zero default as TotalCharges; both are filled together from one GetTotalCharges
            // call.
            get { return Convert.ToDecimal(ViewState["TotalDonates"]); }
            set { ViewState["TotalDonates"] = value; }
        }
        #endregion

        #region 实例化业务模型对象
        /// <summary>
        /// One WalletCharge instance per request serves the record count, the totals and the page
        /// query.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge charge = new PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge();
        #endregion

        #region 页面Load
        private void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act marks a partial request that returns a fragment; without it the page
            // renders normally.
            string action = this.Request.QueryString["act"];
            
            #region 分支1-处理Ajax请求,返回页面局部数据
            if (!string.IsNullOrEmpty(action))
            {
                bool ifSucess = false;
                string errorDesc = null;
                string content = string.Empty;

                switch (action)
                {
                    case "PageTo":
                        content = PageTo();
                        Response.Write(content);
                        // Response.End stops the request here, so nothing after the switch runs
                        // for a valid PageTo.
                        Response.End();
                        return;

                    default:
                        // Any other act value goes to ResponseError, with the value quoted in the
                        // message.
                        errorDesc = "未知的参数值：act=" + action;
                        break;
                }

                if (ifSucess)
                {
                    this.ResponseOk();
                }
                else
                {
                    this.ResponseError(errorDesc);    
                }                
                
            }
            #endregion

            #region 分支2-正常页面访问
            else
            {
                // The condition, count and totals are built only on the first request; postbacks
                // skip this work.
                if (!Page.IsPostBack)
                {
                    this.SaveCurrentPageIndex(hfCurrPage);

                    #region 检索条件
                    IfSearch = false;

                    // Every query is limited to the current shop; each later clause is appended
                    // with AND.
                    SqlCondition = "Shop_Code='" + base.ShopCode + "'";

                    #region 快捷查询
                    // Without issearch, the list defaults to records dated from the start of
                    // today, and the range label reads 今天.
                    if (Request.QueryString["issearch"] == null)
                    {
                        DateTime date = DateTime.Today;
                        string beginDate = date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Charge_Date>='" + beginDate + "'";

                        IfSearch = true;

                        ltStatDateRange.Text = "今天";
                    }
                    #endregion

                    #region 组合查询
                    else
                    {
                        string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                        string searchField = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                        // The clause is added only when both keywords and searchfield are
                        // non-empty; the keywords are matched as a substring of the name, mobile
                        // number or business number.
                        if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                        {
                            SqlCondition += " AND ([Name] LIKE '%" + keywords + "%' OR MobileNo LIKE '%" + keywords + "%' OR BizNo LIKE '%" + keywords + "%')";
                            txtKeywords.Text = keywords;

                            IfSearch = true;
                        }

                        string beginDate = Request.QueryString["begindate"];
                        if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                        {
                            // The begin date is used as given once IsDateTime accepts it, so it is
                            // an inclusive lower bound.
                            SqlCondition += " AND Charge_Date>='" + beginDate + "'";

                            IfSearch = true;

                            ltStatDateRange.Text = DateTime.Parse(beginDate).ToString("yyyy.MM.dd", CultureInfo.InvariantCulture);

                            txtBeginDate.Text = beginDate;
                        }

                        string endDate = Request.QueryString["enddate"];
                        if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                        {
                            // The end bound is exclusive and one day later, so records at any time
                            // on the end day are included: an end date of the 5th becomes
                            // Charge_Date < the 6th.
                            DateTime dt = DateTime.Parse(endDate);
                            DateTime nextDt = dt.AddDays(1);
                            string nextDate = nextDt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                            SqlCondition += " AND Charge_Date<'" + nextDate + "'";

                            IfSearch = true;

                            // The end date is appended to whatever the begin date wrote, so with
                            // only an end date the label starts with " ~ ".
                            ltStatDateRange.Text += " ~ " + DateTime.Parse(endDate).ToString("MM.dd", CultureInfo.InvariantCulture);

                            txtEndDate.Text = endDate;
                        }

                        //纠正统计日期范围
                        if (!string.IsNullOrEmpty(beginDate) && beginDate.Equals(endDate) && DataValidator.IsDateTime(beginDate))
                        {
                            // For a single-day range, the label collapses to 今天 or one MM.dd date.
                            // The test compares the raw query strings, so both dates must be
                            // written identically.
                            if (beginDate.Equals(DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)))
                            {
                                ltStatDateRange.Text = "今天";
                            }
                            else
                            {
                                ltStatDateRange.Text = DateTime.Parse(beginDate).ToString("MM.dd", CultureInfo.InvariantCulture);
                            }
                        }

                    }
                    #endregion

                    #region 设置分页数据
                    // The count and page count use the final condition. The hidden fields carry
                    // that condition and the paging figures into the rendered page.
                    RdCnt = charge.GetDataListCnt(SqlCondition);
                    PageCnt = this.GetPageCount(RdCnt, PageSize);
                    hfSQLCondition.Value = SqlCondition;
                    hfRdCnt.Value = RdCnt.ToString();
                    hfPageCnt.Value = PageCnt.ToString();
                    hfPageSize.Value = PageSize.ToString();
                    #endregion

                    #region 设置交易额和打赏费额
                    decimal totalCharges = 0.0M;
                    decimal totalDonates = 0.0M;
                    // The totals cover every matching record, not only the current page, and are
                    // fetched once here.
                    charge.GetTotalCharges(SqlCondition, out totalCharges, out totalDonates);
                    TotalCharges = totalCharges;
                    TotalDonates = totalDonates;
                    #endregion
                    #endregion
                }
            }
            #endregion
        }
        #endregion

        #region 投影主数据到模板页
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;

            try
            {
                #region 加载数据
                // On SQL Server 2000 the rows are sorted on RID cast to int, on other versions on
                // RID directly; the highest RID comes first either way.
                string orderBy = DBConfig.DBVersion == DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable dtbRds = charge.GetDataList(currPage, PageSize, SqlCondition, orderBy);
                #endregion

                #region 向页面后台控件绑定数据源
                // Binding must come before rendering, because RenderControl turns the bound
                // repeater into the HTML string returned in result.
                base.BindDataAndPager(currPage, dtbRds);
                #endregion

                #region 加载主数据到页面
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                #endregion

                return true;
            }
            catch (Exception ex)
            {
                // On any failure the exception message becomes the result and false is returned,
                // so the caller receives text instead of rows.
                result = ex.Message;
                return false;
            }
        }
        #endregion

        #region 加载主数据的web容器
        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }
        #endregion
    }
}
