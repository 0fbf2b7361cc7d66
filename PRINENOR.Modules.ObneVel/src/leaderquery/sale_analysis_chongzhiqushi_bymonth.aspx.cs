/*
 * Builds a month-by-month table of charge totals for the signed-in shop and binds it to a
 * repeater, giving every month in the range a row even when the data layer has none for it. On the
 * first GET, Page_Load filters by shop code and by either the year to date or the begindate and
 * enddate query values, then calls Stat once. It steps from the first of the start month one month
 * at a time, matching on a year.month key but labelling each row with the month number only.
 * btnSearch_Click only redirects back here with issearch=1, so the next GET does all the work.
 */
#region using directives

using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Query;

#endregion

namespace PRINENOR.Modules.ObneVel.leaderquery
{
    /// <summary>
    /// sale_analysis_chongzhiqushi_bymonth 的摘要说明
    /// </summary>
    public partial class sale_analysis_chongzhiqushi_bymonth : BasePage_Edit
    {
        Stat statObj = new Stat();
        /// <summary>
        /// Public so the markup can read it; it is filled only on a first GET and stays null on a
        /// postback.
        /// </summary>
        public DataTable dtbData;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                //取分店代码
                string wherestr = "Shop_Code='" + ShopCode + "'";

                // Any issearch value, even an empty one, selects the query-string path; only its
                // absence gives the year-to-date range.
                if (Request.QueryString["issearch"] == null)
                {
                    #region 当前查询

                    DateTime tTdy = DateTime.Today;
                    // Year to date, e.g. today 2024-03-10 gives 2024-01-01 to 2024-03-10.
                    DateTime beginDate = new DateTime(tTdy.Year, 1, 1);
                    DateTime endDate = DateTime.Today;

                    txtBeginDate.Text = beginDate.ToString("yyyy-MM-dd");
                    txtEndDate.Text = endDate.ToString("yyyy-MM-dd");

                    string formatBeginDate = beginDate.ToString("yyyy-MM-dd",
                                                                System.Globalization.DateTimeFormatInfo.
                                                                  InvariantInfo);
                    // The upper bound is the day after the end date under a strict less-than, so
                    // the whole end day is included, e.g. 2024-03-10 gives
                    // Charge_Date<'2024-03-11'.
                    string formatEndDate = endDate.AddDays(1).ToString("yyyy-MM-dd",
                                                                  System.Globalization.DateTimeFormatInfo.
                                                                      InvariantInfo);
                    // The lower bound is strict, so a Charge_Date equal to 1 January at midnight
                    // falls outside.
                    wherestr += " AND Charge_Date>'" + formatBeginDate + "' AND Charge_Date<'" + formatEndDate + "'";

                    #endregion
                }
                else
                {
                    //查询条件
                    #region 历史查询

                    string p_beginDate = Request.QueryString["begindate"];
                    // An accepted begin value goes into the filter exactly as written in the URL;
                    // a missing or rejected one adds no lower bound.
                    if (!string.IsNullOrEmpty(p_beginDate) && DataValidator.IsDateTime(p_beginDate))
                    {
                        wherestr += " AND Charge_Date>'" + p_beginDate + "'";
                        txtBeginDate.Text = p_beginDate;
                    }

                    string p_endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(p_endDate) && DataValidator.IsDateTime(p_endDate))
                    {
                        // Re-formatted with the invariant culture, so an accepted end date always
                        // becomes a yyyy-MM-dd bound one day later.
                        string dayAfterEndText = System.DateTime.Parse(p_endDate).AddDays(1).ToString("yyyy-MM-dd",
                                                                                            System.Globalization.
                                                                                                DateTimeFormatInfo.
                                                                                                InvariantInfo);
                        wherestr += " AND Charge_Date<'" + dayAfterEndText + "'";
                        txtEndDate.Text = p_endDate;
                    }

                    string p_dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(p_dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            // An unknown value makes FindByValue return null; the empty catch
                            // swallows the exception and leaves nothing selected.
                            ddlDateRule.Items.FindByValue(p_dateRule).Selected = true;
                        }
                        catch { }
                    }

                    #endregion
                }

                //月充值趋势
                DataTable tDt = statObj.Get_Chongzhiqushi_ByMonth_DataList(wherestr);

                //构造固定列
                dtbData = tDt.Clone();

                //初始化查询日期
                DateTime beginD;
                // Start text that does not parse falls back to 1 January of the current year.
                if (!DateTime.TryParse(txtBeginDate.Text.Trim(), out beginD))
                {
                    beginD = new DateTime(DateTime.Today.Year, 1, 1);
                }
                DateTime endD = beginD;
                try
                {
                    // If this parse fails, the catch sets today, so the initial beginD value is
                    // never kept.
                    endD = DateTime.Parse(txtEndDate.Text.Trim());
                }
                catch
                {
                    endD = DateTime.Today;
                }

                //准备核对表格
                for (DateTime currD = new DateTime(beginD.Year, beginD.Month, 1); currD <= endD; currD = currD.AddMonths(1))
                {
                    // Stepping from the first of the start month keeps a mid-month start's own
                    // month, e.g. 2024-03-15 to 2024-05-02 gives keys 2024.03, 2024.04 and
                    // 2024.05; an end on the first of a month includes that month.
                    string tDate = currD.ToString("yyyy.MM",
                                                    System.Globalization.DateTimeFormatInfo.
                                                        InvariantInfo);
                    // The label drops the year, so a range crossing a year shows 12 then 01 and
                    // can repeat a label, while matching still uses the year.
                    string monthLabel = currD.ToString("MM",
                                    System.Globalization.DateTimeFormatInfo.
                                        InvariantInfo);
                    // Exactly one row is added per month, either in the scan or after it.
                    DataRow newDr = dtbData.NewRow();
                    bool isExists = false;
                    foreach (DataRow tDr in tDt.Rows)
                    {
                        string rowDate = tDr["ChargeDate"].ToString();
                        // Converted before the key test, so every row scanned needs a TotalCharges
                        // that Convert.ToDecimal accepts; f2 turns 12.5 into 12.50.
                        string tTotalCharges = Convert.ToDecimal(tDr["TotalCharges"]).ToString("f2");
                        if (tDate.Equals(rowDate))
                        {
                            isExists = true;
                            newDr["ChargeDate"] = monthLabel;
                            newDr["TotalCharges"] = tTotalCharges;
                            // The scan stops at the first row with this key, so a later duplicate
                            // is ignored.
                            dtbData.Rows.Add(newDr);
                            break;
                        }
                    }
                    // A month absent from the results still gets a row, with total 0.00.
                    if (isExists == false)
                    {
                        newDr["ChargeDate"] = monthLabel;
                        newDr["TotalCharges"] = "0.00";
                        dtbData.Rows.Add(newDr);
                    }
                }

                //显示
                myRepeater.DataSource = dtbData;
                myRepeater.DataBind();
            }
        }

        /// <summary>
        /// Runs on the postback and only redirects; Page_Load rebuilds the filter on the resulting
        /// GET.
        /// </summary>
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            //取查询条件
            string p_dateRule = ddlDateRule.SelectedValue;
            string p_beginDate = txtBeginDate.Text.Trim();
            string p_endDate = txtEndDate.Text.Trim();

            // issearch=1 sends Page_Load down the query-string path; an empty box becomes an empty
            // parameter, which that path ignores.
            string urlParams =
                "begindate=" + p_beginDate
                + "&enddate=" + p_endDate + "&daterule=" + p_dateRule + "&issearch=1";

            //显示选中的日期
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + urlParams, true);
        }
    }
}
