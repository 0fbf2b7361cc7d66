/*
 * Shows a day-by-day sales trend for the current shop, with one row for every calendar day in the
 * range, including days with no records. The filter string and captions are built as in the other
 * stat pages; the result of Stat.Get_Jingyingqushi_ByDay_DataList is then matched by ChargeDate
 * against each day. The loop reads its range back from txtBeginDate and txtEndDate, so those boxes
 * must be filled before it runs. The rebuilt table is summed into totalCharges, counted into RdCnt
 * and bound to rpMain.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Query;
using PRINENOR.Modules.MembershopMobile.WebBase;

namespace PRINENOR.Modules.MembershopMobile.query.stat
{
    /// <summary>
    /// 经营趋势—按日
    /// </summary>
    public class sale_analysis_jingyingqushi_byday : PRINENOR.Modules.MembershopMobile.WebBase.BasePage_Admin
    {
        /// <summary>
        /// Query object that returns the per-day rows used below as the lookup source.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.Business.Query.Stat statObj = new PRINENOR.Modules.Membershop.Core.Business.Query.Stat();
        public System.Data.DataTable dtbData = null;
        //计算总和
        public decimal totalCharges = 0;
        /// <summary>
        /// 计算数据行数
        /// </summary>
        public int RdCnt = 0;

        protected HtmlForm Form1;
        protected Literal ltStatDateRange;
        protected Repeater rpMain;
        protected Label lblHidden;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;

        /// <summary>
        /// 页面加载方法
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // All work happens only on the first request; on postback nothing is rebound and
            // totalCharges and RdCnt stay at zero.
            if (!Page.IsPostBack)
            {
                // The shop code clause comes first, and every date clause is appended to it with
                // AND.
                string where = "Shop_Code='" + ShopCode + "'";

                #region 初始控件

                DateTime beginDate;
                DateTime endDate;
                string begindate;//开始时间
                string enddate;//结束时

                // Without the issearch key the fixed seven-day window is used, whatever other
                // query values are present.
                if (Request.QueryString["issearch"] == null)
                {
                    //查询数时间外的并显示
                    beginDate = DateTime.Today.AddDays(-6);
                    endDate = DateTime.Today;
                    this.txtBeginDate.Text = DateHelper.GetShortDateString(beginDate);
                    this.txtEndDate.Text = DateHelper.GetShortDateString(endDate);
                    begindate = beginDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The day after today is used with <, so every record from today counts.
                    string enddates = endDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    where += " AND Operate_Date>='" + begindate + "' AND Operate_Date<'" + enddates + "'";
                    this.ltStatDateRange.Text = DateHelper.GetShortDateString(beginDate, "MM.dd") + " ~ " + DateHelper.GetShortDateString(endDate, "MM.dd");
                }
                else
                {
                    //查询数据内的并显示
                    begindate = Request.QueryString["begindate"];
                    // A missing or invalid begindate adds no lower bound and leaves txtBeginDate
                    // as the markup rendered it, and the loop below then falls back to its own
                    // default start.
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        where += " AND Operate_Date>='" + DateTime.Parse(begindate).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "'";
                        this.txtBeginDate.Text = begindate;
                        this.ltStatDateRange.Text = DateHelper.GetShortDateString(DateTime.Parse(begindate), "MM.dd");
                    }
                    enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        string enddates = DateTime.Parse(enddate).AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        where += " AND Operate_Date<'" + enddates + "'";
                        this.txtEndDate.Text = enddate;
                        // This text is added after the begin caption, which may be empty, so the
                        // caption can start with " ~ ".
                        this.ltStatDateRange.Text = this.ltStatDateRange.Text + " ~ " + DateHelper.GetShortDateString(DateTime.Parse(enddate), "MM.dd");
                    }
                    // The single-day caption applies only when both query strings are textually
                    // equal; 今天 appears only when the value is today in yyyy-MM-dd form.
                    if (!string.IsNullOrEmpty(begindate) && begindate.Equals(enddate) && DataValidator.IsDateTime(begindate))
                    {
                        if (begindate.Equals(DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)))
                        {
                            this.ltStatDateRange.Text = "今天";
                        }
                        else
                        {
                            this.ltStatDateRange.Text = DateHelper.GetShortDateString(DateTime.Parse(begindate), "MM.dd");
                        }
                    }

                    string daterule = context.GetStringFromQueryString("daterule");
                }
                #endregion

                //经营趋势数据找出来
                DataTable dtBefRecords = statObj.Get_Jingyingqushi_ByDay_DataList(where);
                //初始化新的datatable
                this.dtbData = dtBefRecords.Clone();

                // dtbData was cloned from the fetched table, so it has the same columns but no
                // rows; every row below is created from it.
                DateTime sDate;
                // If the begin text does not parse, the start falls back to six days before today,
                // the same as the default window.
                if (!DateTime.TryParse(txtBeginDate.Text.Trim(), out sDate))
                {
                    sDate = DateTime.Today.AddDays(-6);
                }
                // This first value is always replaced: either by the parsed end text, or by today
                // when Parse throws, since the catch takes any exception.
                DateTime eDate = sDate;
                try
                {
                    eDate = DateTime.Parse(txtEndDate.Text.Trim());
                }
                catch
                {
                    eDate = DateTime.Today;
                }
                //经营趋势数据找出来
                for (DateTime dt = sDate; dt <= eDate; dt = dt.AddDays(1))
                {
                    // Each day is keyed as MM.dd text with no year, so a match needs ChargeDate to
                    // be in that exact form; if the start is after the end, no rows are produced.
                    string date1 = dt.ToString("MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                    // A new row is created for each day, but it is added only once, either on the
                    // first match or in the not-found branch.
                    DataRow newRow = dtbData.NewRow();
                    bool found = false;
                    foreach (DataRow row in dtBefRecords.Rows)
                    {
                        string date2 = row["ChargeDate"].ToString();
                        // Each scanned row's amount is converted and rounded to two decimals as
                        // text, so 12.5 becomes 12.50.
                        string TotalCharges = Convert.ToDecimal(row["TotalCharges"]).ToString("f2");
                        //当前日期，判断datatable中是否包含当前日期数据
                        if (date1 == date2)
                        {
                            // The first matching row wins and break stops the scan, so a second
                            // row for the same day is not added in.
                            found = true;
                            newRow["ChargeDate"] = date1;
                            newRow["TotalCharges"] = TotalCharges;
                            dtbData.Rows.Add(newRow);
                            break;
                        }
                    }
                    //datatable中不包含当前日期，则给该日期赋0值
                    if (!found)
                    {
                        // A day with no fetched row still gets a row, with the amount set to 0.00,
                        // so the output has no gaps in its days.
                        newRow["ChargeDate"] = date1;
                        newRow["TotalCharges"] = "0.00";
                        dtbData.Rows.Add(newRow);
                    }
                }

                //计算总和
                if (this.dtbData != null && this.dtbData.Rows.Count > 0 && this.dtbData.Rows[0]["TotalCharges"] != DBNull.Value)
                {
                    // The sum runs over the rebuilt rows, not the fetched ones: days of 12.50,
                    // 0.00 and 7.25 give 19.75.
                    foreach (DataRow row in this.dtbData.Rows)
                    {
                        decimal subTotal = Convert.ToDecimal(row["TotalCharges"]);
                        totalCharges += subTotal;
                    }
                }
                //获取条数
                this.RdCnt = dtbData.Rows.Count;

                //绑定数据信息
                this.rpMain.DataSource = this.dtbData;
                // RdCnt counts days in the range, not records, so the default window always gives
                // seven.
                this.rpMain.DataBind();
            }
        }
    }
}
