/*
 * Shows a summary for the current shop on the first request. A SQL filter text starts with the
 * ShopCode condition, gains an Operate_Date range, and is passed to
 * Stat.Get_Xiaofeiqunti_DataList. The range defaults to the last seven days. If the query string
 * has an issearch key, the optional begindate and enddate values set each bound, the date text
 * boxes and the ltStatDateRange label instead. The returned rows are summed into totalCharges,
 * counted into RdCnt and bound to rpMain; postbacks skip all of it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Query;
using PRINENOR.Utils;
using System.Globalization;





namespace PRINENOR.Modules.MembershopMobile.query.stat
{
    /// <summary>
    /// H5商城端—统计分析—成交分析：按消费群体（会员等级）统计
    /// </summary>
    public partial class sale_analysis_xiaofeiqunti : BasePage_Admin
    {
        private PRINENOR.Modules.Membershop.Core.Business.Query.Stat statObj = new PRINENOR.Modules.Membershop.Core.Business.Query.Stat();
        public DataTable dtbData;
        /// <summary>
        /// These public results are filled only on the first request and stay at their initial
        /// values on postback.
        /// </summary>
        public decimal totalCharges=0;
        public int RdCnt = 0;


        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                //查询条件
                string strWhere = "Shop_Code='" + base.ShopCode + "'";

                // Only whether the issearch key is present matters; even an empty value takes the
                // query-string branch.
                if (base.Request.QueryString["issearch"] == null)
                {
                    #region 首次访问本页面（无查询条件）

                    //指定默认的统计日期区间
                    DateTime beginDate = DateTime.Today;
                    // These Today values are replaced just below, so only the -6 day offset sets
                    // the range.
                    DateTime endDate = DateTime.Today;

                    // The default is 7 days: 6 days back plus today.
                    beginDate = DateTime.Today.AddDays(-6);//默认显示近7天的数据比较合理
                    endDate = DateTime.Today;

                    // The text boxes are filled through DateHelper, while the filter below uses an
                    // invariant yyyy-MM-dd string.
                    this.txtBeginDate.Text = Utils.DateHelper.GetShortDateString(beginDate);
                    this.txtEndDate.Text = Utils.DateHelper.GetShortDateString(endDate);

                    #region 合并改造：处理日期跨年问题，要明确知道是几几年的哪几几年


                    // Invariant culture keeps the SQL date text as yyyy-MM-dd on any server
                    // culture.
                    string strBegin = beginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    string strEnd = endDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // Operate_Date is the date column filtered here, with the same exclusive
                    // next-day upper bound.
                    strWhere += " AND Operate_Date>='" + strBegin + "' AND Operate_Date<'" + strEnd + "'";



                    ltStatDateRange.Text = PRINENOR.Utils.DateHelper.GetShortDateString(beginDate, "MM.dd") + " ~ " + PRINENOR.Utils.DateHelper.GetShortDateString(endDate, "MM.dd");

                    #endregion

                    #endregion
                }
                else
                {
                    #region 非首次访问本页面（有查询条件）
                    string strBegin = Request.QueryString["begindate"];
                    // Each bound is optional; an absent or invalid begindate leaves the filter
                    // open at the start and does not set the label here.
                    if (!string.IsNullOrEmpty(strBegin) && PRINENOR.Utils.DataValidator.IsDateTime(strBegin))
                    {
                        // The begin bound keeps any time of day in the value, written as
                        // yyyy-MM-dd HH:mm:ss.
                        strWhere += " AND Operate_Date>='" + DateTime.Parse(strBegin).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                        this.txtBeginDate.Text = strBegin;
                        ltStatDateRange.Text = PRINENOR.Utils.DateHelper.GetShortDateString(DateTime.Parse(strBegin), "MM.dd");
                    }

                    string strEnd = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(strEnd) && PRINENOR.Utils.DataValidator.IsDateTime(strEnd))
                    {
                        DateTime dtEnd = DateTime.Parse(strEnd);
                        // strEnd now holds the next day as yyyy-MM-dd for the exclusive bound, so
                        // an enddate on the 9th becomes the 10th. The text box and label below
                        // read the raw enddate again for this reason, and any later use of strEnd
                        // sees the shifted text.
                        strEnd = dtEnd.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        strWhere += " AND Operate_Date<'" + strEnd + "'";

                        this.txtEndDate.Text = Request.QueryString["enddate"];
                        // Appends to the label; with no valid begindate, it appends to whatever
                        // the label already held.
                        ltStatDateRange.Text += " ~ " + PRINENOR.Utils.DateHelper.GetShortDateString(DateTime.Parse(Request.QueryString["enddate"]), "MM.dd");
                    }

                    // When begin equals end, the label shows that one date, or "今天" when it is
                    // today.
                    if (!string.IsNullOrEmpty(strBegin) && strBegin.Equals(strEnd) && PRINENOR.Utils.DataValidator.IsDateTime(strBegin))
                    {
                        if (strBegin.Equals(DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)))
                        {
                            ltStatDateRange.Text = "今天";
                        }
                        else
                        {
                            ltStatDateRange.Text = PRINENOR.Utils.DateHelper.GetShortDateString(DateTime.Parse(strBegin), "MM.dd");
                        }
                    }

                    string strDateRule = context.GetStringFromQueryString("daterule");
                    #endregion
                }


                // The rows are bound as returned; there is no filling of empty groups, so levels
                // with no sales do not appear.
                dtbData = statObj.Get_Xiaofeiqunti_DataList(strWhere);

            


                #region 合计
                // The grand total is summed from TotalCharges; only row 0 is checked for DBNull.
                if (dtbData != null && dtbData.Rows.Count > 0 && dtbData.Rows[0]["TotalCharges"] != DBNull.Value)
                {
                    foreach (DataRow rwTmp in dtbData.Rows)
                    {
                        // A DBNull TotalCharges in any row but the first makes Convert.ToDecimal
                        // throw.
                        decimal charges = Convert.ToDecimal(rwTmp["TotalCharges"]);
                        this.totalCharges = this.totalCharges + charges;
                    }
                }
                #endregion

                //用于界面显示
                this.RdCnt = dtbData.Rows.Count;
                // Binding happens even when the table is empty, unlike the total, so the repeater
                // then shows no rows.
                rpMain.DataSource = dtbData;
                rpMain.DataBind();
            }
        }
    }
}
