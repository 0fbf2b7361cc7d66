/*
 * Builds a day-by-day table of TotalMemberCount values grouped on Create_Date for the signed-in
 * shop and binds it to a repeater, giving each day in the range a row even when the data layer
 * returns none for it. On the first GET, Page_Load filters by shop code and by either the last
 * seven days or the begindate and enddate query values, then calls Stat once. It walks the range
 * day by day, copying a matching count or writing 0. btnSearch_Click only redirects back here with
 * issearch=1, so all querying happens on GET.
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
    /// sale_analysis_huiyuanbanliqushi_byday 的摘要说明
    /// </summary>
    public partial class sale_analysis_huiyuanbanliqushi_byday : BasePage_Edit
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
                // absence gives the seven-day default.
                if (Request.QueryString["issearch"] == null)
                {
                    //最近7天
                    #region 当前查询

                    DateTime beginDate = DateTime.Today.AddDays(-6);
                    // Seven days including today, e.g. today 2024-03-10 gives 2024-03-04 to
                    // 2024-03-10.
                    DateTime endDate = DateTime.Today;

                    txtBeginDate.Text = beginDate.ToString("yyyy-MM-dd");
                    txtEndDate.Text = endDate.ToString("yyyy-MM-dd");

                    string formatBeginDate = beginDate.ToString("yyyy-MM-dd",
                                                                System.Globalization.DateTimeFormatInfo.
                                                                  InvariantInfo);
                    // The upper bound is the day after the end date under a strict less-than, so
                    // all of the end day counts, e.g. 2024-03-10 gives Create_Date<'2024-03-11'.
                    string formatEndDate = endDate.AddDays(1).ToString("yyyy-MM-dd",
                                                                  System.Globalization.DateTimeFormatInfo.
                                                                      InvariantInfo);
                    // The lower bound is strict, so a Create_Date equal to the start date at
                    // midnight falls outside.
                    wherestr += " AND Create_Date>'" + formatBeginDate + "' AND Create_Date<'" + formatEndDate + "'";

                    #endregion
                }
                else
                {
                    //查询条件
                    #region 历史查询

                    string p_beginDate = Request.QueryString["begindate"];
                    // An accepted begin value goes into the filter exactly as written in the URL;
                    // a missing or rejected one adds no lower bound and leaves the box unchanged.
                    if (!string.IsNullOrEmpty(p_beginDate) && DataValidator.IsDateTime(p_beginDate))
                    {
                        wherestr += " AND Create_Date>'" + p_beginDate + "'";
                        txtBeginDate.Text = p_beginDate;
                    }

                    string p_endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(p_endDate) && DataValidator.IsDateTime(p_endDate))
                    {
                        // Parsed and re-formatted with the invariant culture, so the bound is
                        // always yyyy-MM-dd one day after the given end.
                        string dayAfterEndText = System.DateTime.Parse(p_endDate).AddDays(1).ToString("yyyy-MM-dd",
                                                                                            System.Globalization.
                                                                                                DateTimeFormatInfo.
                                                                                                InvariantInfo);
                        wherestr += " AND Create_Date<'" + dayAfterEndText + "'";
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

                //日办理趋势
                DataTable tDt = statObj.Get_Huiyuanbanliqushi_ByDay_DataList(wherestr);

                //构造固定列
                dtbData = tDt.Clone();

                //初始化查询日期
                DateTime beginD;
                try
                {
                    // Any parse failure of the start text falls back to six days before today.
                    beginD = DateTime.Parse(txtBeginDate.Text.Trim());
                }
                catch
                {
                    beginD = DateTime.Today.AddDays(-6);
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
                for (DateTime currD = beginD; currD <= endD; currD = currD.AddDays(1))
                {
                    // Days are keyed as MM.dd with no year, e.g. 2024-03-05 gives 03.05; the
                    // result's Create_Date column must hold exactly that text for a match, and
                    // over more than a year two days share a key.
                    string tDate = currD.ToString("MM.dd",
                                                    System.Globalization.DateTimeFormatInfo.
                                                        InvariantInfo);

                    // Exactly one row is added per day, so the table covers beginD to endD
                    // inclusive and is empty when the end is before the start.
                    DataRow newDr = dtbData.NewRow();
                    bool isExists = false;
                    foreach (DataRow tDr in tDt.Rows)
                    {
                        string rowDate = tDr["Create_Date"].ToString();
                        // Converted before the key test, so every row scanned needs a
                        // TotalMemberCount that Convert.ToInt32 accepts.
                        string tTotalMemberCount = Convert.ToInt32(tDr["TotalMemberCount"]).ToString();
                        if (tDate.Equals(rowDate))
                        {
                            isExists = true;
                            newDr["Create_Date"] = tDate;
                            newDr["TotalMemberCount"] = tTotalMemberCount;
                            // The scan stops at the first row with this key, so later duplicates
                            // are ignored.
                            dtbData.Rows.Add(newDr);
                            break;
                        }
                    }
                    // A day with no result row gets a count of 0.
                    if (isExists == false)
                    {
                        newDr["Create_Date"] = tDate;
                        newDr["TotalMemberCount"] = "0";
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

            // issearch=1 selects the query-string path; an empty box becomes an empty parameter,
            // which that path ignores.
            string urlParams =
                "begindate=" + p_beginDate
                + "&enddate=" + p_endDate + "&daterule=" + p_dateRule + "&issearch=1";

            //显示选中的日期
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + urlParams, true);
        }
    }
}
