/*
 * Sums TotalCharges over rows selected by a Charge_Date range, on the first request only. A SQL
 * filter text gets the range and goes to Stat.Get_WalletCharge_Fukuanfangshi_DataList. The range
 * is either the last seven days or, when an issearch key is present, the optional begindate and
 * enddate from the query string. The filter carries no shop condition, only dates. The row count
 * and repeater binding follow only when rows came back with a non-null first TotalCharges.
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
    /// H5商城端—统计分析—钱包充值分析：按付款方式统计
    /// </summary>
    public partial class walletcharge_analysis_fukuanfangshi : BasePage_Admin
    {
        private PRINENOR.Modules.Membershop.Core.Business.Query.Stat statObj = new PRINENOR.Modules.Membershop.Core.Business.Query.Stat();
        public DataTable dtbData;
        /// <summary>
        /// new decimal(0.0) is zero, and Page_Load resets the value to 0 again before summing.
        /// </summary>
        public decimal totalCharges = new decimal(0.0);    // 总计
        public int RdCnt = 0;


        protected void Page_Load(object sender, EventArgs e)
        {
            // 1>0 is always true in SQL, so each date condition can be appended with a leading
            // AND.
            if (!Page.IsPostBack)
            {
                //查询条件
                string strWhere = "1>0";

                // Only the presence of issearch is tested; even an empty value takes the
                // query-string branch.
                if (base.Request.QueryString["issearch"] == null)
                {
                    #region 首次访问本页面（无查询条件）

                    //指定默认的统计日期区间
                    DateTime beginDate = DateTime.Today;
                    DateTime endDate = DateTime.Today;

                    // The default covers the last 7 days, today included.
                    beginDate = DateTime.Today.AddDays(-6);//默认显示近7天的数据比较合理
                    // Example: if today is the 10th, the range runs from the 4th up to but not
                    // including the 11th.
                    endDate = DateTime.Today;

                    this.txtBeginDate.Text = Utils.DateHelper.GetShortDateString(beginDate);
                    this.txtEndDate.Text = Utils.DateHelper.GetShortDateString(endDate);


                    // Invariant culture fixes the SQL date text as yyyy-MM-dd on any server
                    // culture.
                    string strBegin = beginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    string strEnd = endDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // Filtered on Charge_Date with an exclusive next-day upper bound, so the whole
                    // end day is counted.
                    strWhere += " AND Charge_Date>='" + strBegin + "' AND Charge_Date<'" + strEnd + "'";

                    ltStatDateRange.Text = PRINENOR.Utils.DateHelper.GetShortDateString(beginDate, "MM.dd") + " ~ " + PRINENOR.Utils.DateHelper.GetShortDateString(endDate, "MM.dd");

                    #endregion
                }
                else
                {
                    #region 非首次访问本页面（有查询条件）
                    string strBegin = Request.QueryString["begindate"];
                    // Each bound is optional; an absent or invalid begindate leaves the range open
                    // at the start.
                    if (!string.IsNullOrEmpty(strBegin) && PRINENOR.Utils.DataValidator.IsDateTime(strBegin))
                    {
                        // The begin bound keeps any time of day given; the end bound below keeps
                        // only the date after adding a day.
                        strWhere += " AND Charge_Date>='" + DateTime.Parse(strBegin).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                        this.txtBeginDate.Text = strBegin;
                        ltStatDateRange.Text = PRINENOR.Utils.DateHelper.GetShortDateString(DateTime.Parse(strBegin), "MM.dd");
                    }

                    string strEnd = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(strEnd) && PRINENOR.Utils.DataValidator.IsDateTime(strEnd))
                    {
                        DateTime dtEnd = DateTime.Parse(strEnd);
                        // strEnd is reused for the shifted yyyy-MM-dd text, so the text box and
                        // label read the raw enddate from the query string again.
                        strEnd = dtEnd.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        strWhere += " AND Charge_Date<'" + strEnd + "'";
                        this.txtEndDate.Text = Request.QueryString["enddate"];
                        // Appends to the label; if no valid begindate set it, the suffix lands on
                        // whatever the label held before.
                        ltStatDateRange.Text += " ~ " + PRINENOR.Utils.DateHelper.GetShortDateString(DateTime.Parse(Request.QueryString["enddate"]), "MM.dd");
                    }

                    // A single-day range shows that date, or "今天" when it is today.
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

                // The total is reset to zero before summing.
                totalCharges = 0.0M;
                dtbData = statObj.Get_WalletCharge_Fukuanfangshi_DataList(strWhere);

                #region 合计
                // Binding and RdCnt are set only inside this check: an empty result, or a DBNull
                // in row 0, leaves the repeater unbound and RdCnt at 0.
                if (dtbData != null && dtbData.Rows.Count > 0 && dtbData.Rows[0]["TotalCharges"] != DBNull.Value)
                {
                    foreach (DataRow rwTmp in dtbData.Rows)
                    {
                        // Only row 0 was checked for DBNull, so a DBNull TotalCharges in a later
                        // row makes Convert.ToDecimal throw.
                        decimal charges = Convert.ToDecimal(rwTmp["TotalCharges"]);
                        this.totalCharges = this.totalCharges + charges;
                    }

                    //用于界面显示
                    this.RdCnt = dtbData.Rows.Count;
                    rpMain.DataSource = dtbData;
                    rpMain.DataBind();
                }
                #endregion

            }
        }
    }
}
