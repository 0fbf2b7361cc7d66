/*
 * Builds a per-month sales total report for one charge item in the current shop. Page_Load checks
 * itemcode and builds a SQL filter on shop, item and a date range, then sends it to
 * Stat.Get_ItemSale_ByMonth_DataList. The range runs from January 1 of the current year through
 * today by default, or uses begindate/enddate in search mode. The returned rows are expanded into
 * one row per calendar month, from the begin text box to the end text box, and months without
 * sales show 0.00. The rows are then summed into totalCharges, counted into RdCnt and bound to
 * rpMain, all on the first load only.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.MembershopMobile.query.stat
{
    public partial class sale_analysis_itemsale_bymonth : PRINENOR.Modules.MembershopMobile.WebBase.BasePage_Admin
    {
        /// <summary>
        /// One row per month; ChargeDate holds only the two-digit month, so the year is not shown
        /// in the rows, and TotalCharges holds a two-decimal string.
        /// </summary>
        public DataTable dtbData;
        public decimal totalCharges = 0;
        public Int32 RdCnt = 0;

        private PRINENOR.Modules.Membershop.Core.Business.Query.Stat statObj = new PRINENOR.Modules.Membershop.Core.Business.Query.Stat();

        protected void Page_Load(object sender, EventArgs e)
        {
            string itemCode = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["itemcode"]);
            if (string.IsNullOrEmpty(itemCode))
            {
                Response.Write("参数[itemCode]的值无效!");
                Response.End();
            }

            if (!Page.IsPostBack)//如果不是回发，则需要装入的数据
            {
                #region 第二步：参数及数据验证
                string sqlCondition = "Shop_Code='" + ShopCode + "'";

                #region 校验itemCode的合法性
                ChargeItemInfo chargeItemEntity = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItem.GetEntityByItemCode(itemCode);
                // The code treats RID 0 as an item that does not exist or was deleted, and answers
                // it with a message.
                if (chargeItemEntity.RID == 0)
                {
                    Response.Write("该项目不存在或已经删除!");
                    Response.End();
                }
                sqlCondition += " AND (Item_Code='" + itemCode + "')";
                #endregion

                #region 开始日期-结束日期
                // The default range runs from January 1 of this year to today, with an exclusive
                // bound at the start of tomorrow; in March this yields rows for January, February
                // and March.
                if (Request.QueryString["issearch"] == null)
                {
                    DateTime today = DateTime.Today;
                    int thisYear = today.Year;

                    DateTime beginDate = new DateTime(thisYear, 1, 1);

                    DateTime endDate = DateTime.Today;

                    this.txtBeginDate.Text = DateHelper.GetShortDateString(beginDate);//默认开始日期
                    this.txtEndDate.Text = DateHelper.GetShortDateString(endDate);//默认结束日期

                    string beginDateString = beginDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    string endDateString = endDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    sqlCondition += " AND Operate_Date>='" + beginDateString + "' AND Operate_Date<'" + endDateString + "'";
                    //***BEGIN 统计日期显示
                    this.ltStatDateRange.Text = DateHelper.GetShortDateString(beginDate, "yyyy.MM.dd") + " ~ " + DateHelper.GetShortDateString(endDate, "yyyy.MM.dd");
                    //***END 统计日期显示
                }
                else
                {
                    // In search mode begindate goes into the filter exactly as typed once it
                    // validates, while enddate is turned into the next day's yyyy-MM-dd and used
                    // as an exclusive bound.
                    string beginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        sqlCondition += " AND Operate_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;

                        //***BEGIN 统计日期显示
                        this.ltStatDateRange.Text = DateHelper.GetShortDateString(Convert.ToDateTime(beginDate), "yyyy.MM.dd");
                        //***END 统计日期显示
                    }
                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime endDateBefore = DateTime.Parse(endDate);
                        // An enddate of the 31st becomes Operate_Date<'…-01' of the next month, so
                        // the whole last day is included.
                        string endDateString = endDateBefore.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        sqlCondition += " AND Operate_Date<'" + endDateString + "'";
                        this.txtEndDate.Text = endDate;

                        //***BEGIN 统计日期显示
                        this.ltStatDateRange.Text += " ~ " + DateHelper.GetShortDateString(Convert.ToDateTime(endDate), "yyyy.MM.dd");
                        //***END 统计日期显示
                    }

                    string daterule = context.GetStringFromQueryString("daterule");
                }
                #endregion

                #region 绑定每个月的统计的项目
                // Result rows are matched below by ChargeDate in yyyy.MM form, so the query output
                // is expected to use that text.
                DataTable dt = statObj.Get_ItemSale_ByMonth_DataList(sqlCondition);

                dtbData = dt.Clone();
                DateTime beginDateTime;
                // When the begin text cannot be parsed, the range starts on January 1 of this
                // year; an unparsable end falls back to today.
                if (!DateTime.TryParse(txtBeginDate.Text.Trim(), out beginDateTime))
                {
                    beginDateTime = new DateTime(DateTime.Today.Year, 1, 1);
                }
                DateTime endDateTime = beginDateTime;
                try
                {
                    endDateTime = DateTime.Parse(txtEndDate.Text.Trim());
                }
                catch
                {
                    endDateTime = DateTime.Today;
                }

                // The loop starts at the first day of the begin month, so a mid-month begin still
                // includes that month. Begin Nov 15 and end Feb 10 give Nov, Dec, Jan and Feb; the
                // loop stops because Mar 1 is after Feb 10.
                for (DateTime yearMonth = new DateTime(beginDateTime.Year, beginDateTime.Month, 1); yearMonth <= endDateTime; yearMonth = yearMonth.AddMonths(1))
                {
                    // The year-qualified text is used only for matching, while the stored row
                    // keeps the month alone. The break makes the first matching result row win.
                    string temp = yearMonth.ToString("yyyy.MM", System.Globalization.CultureInfo.InvariantCulture);
                    string month = yearMonth.ToString("MM", System.Globalization.CultureInfo.InvariantCulture);
                    DataRow dtRow = dtbData.NewRow();
                    bool isExists = false;
                    foreach (DataRow row in dt.Rows)
                    {
                        string dateTemp = row["ChargeDate"].ToString();
                        string totalCharges = Convert.ToDecimal(row["TotalCharges"]).ToString("f2");
                        if (temp == dateTemp)
                        {
                            isExists = true;
                            dtRow["ChargeDate"] = month;
                            dtRow["TotalCharges"] = totalCharges;
                            dtbData.Rows.Add(dtRow);
                            break;
                        }
                    }

                    if (!isExists)
                    {
                        dtRow["ChargeDate"] = month;
                        dtRow["TotalCharges"] = "0.00";
                        dtbData.Rows.Add(dtRow);
                    }
                }

                #region 计算统计项的总值
                // The string amounts are converted back and summed: 100.00, 0.00 and 25.50 give
                // 125.50. RdCnt then equals the number of months in the range.
                if (dtbData != null && dtbData.Rows.Count > 0)
                {
                    if (dtbData.Rows[0]["TotalCharges"] != DBNull.Value)
                    {
                        foreach (DataRow row in dtbData.Rows)
                        {
                            decimal sum = Convert.ToDecimal(row["TotalCharges"]);
                            totalCharges += sum;
                        }
                    }
                }
                #endregion

                RdCnt = dtbData.Rows.Count;
                rpMain.DataSource = dtbData;
                rpMain.DataBind();
                #endregion

                #endregion


            }
        }

    }
}
