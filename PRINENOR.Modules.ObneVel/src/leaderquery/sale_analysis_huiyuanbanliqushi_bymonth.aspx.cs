/*
 * Builds a month-by-month table of TotalMemberCount values grouped on Create_Date for the
 * signed-in shop and binds it to a repeater, giving every month in the range a row even when the
 * data layer has none for it. On the first GET, Page_Load filters by shop code and by either the
 * year to date or the begindate and enddate query values, then calls Stat once. It steps from the
 * first of the start month one month at a time, labelling each row yyyy.MM. btnSearch_Click only
 * redirects back here with issearch=1, so all work happens on GET.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Query;
namespace PRINENOR.Modules.ObneVel.leaderquery
{
    public class sale_analysis_huiyuanbanliqushi_bymonth : BasePage_Edit
    {
        Stat statObj = new Stat();
        /// <summary>
        /// Public so the markup can read it; it is filled only on a first GET and stays null on a
        /// postback.
        /// </summary>
        public DataTable dtbData;
        /// <summary>
        /// ASP.NET fills these fields from the markup's server controls with matching IDs.
        /// </summary>
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater myRepeater;
        protected Label lblHidden;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                string whereSQL = "Shop_Code='" + base.ShopCode + "'";
                // Any issearch value, even an empty one, selects the query-string path.
                if (Request.QueryString["issearch"] == null)
                {
                    DateTime beginDay = new DateTime(DateTime.Today.Year, 1, 1);
                    // Year to date, e.g. today 2024-03-10 gives 2024-01-01 to 2024-03-10.
                    DateTime endDay = DateTime.Today;
                    this.txtBeginDate.Text = beginDay.ToString("yyyy-MM-dd");
                    this.txtEndDate.Text = endDay.ToString("yyyy-MM-dd");

                    string beginDateText = beginDay.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    string dayAfterEndText = endDay.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // Strict bounds on both sides: 1 January at midnight falls outside, while all
                    // of today is inside because the upper bound is tomorrow.
                    whereSQL += " AND Create_Date>'" + beginDateText + "'" + " AND Create_Date<'" + dayAfterEndText + "'";
                }
                else
                {
                    string begindate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(begindate) && DataValidator.IsDateTime(begindate))
                    {
                        // An accepted begin value is used exactly as written in the URL; a missing
                        // or rejected one adds no lower bound.
                        whereSQL += " AND Create_Date>'" + begindate + "'";
                        this.txtBeginDate.Text = begindate;
                    }
                    string enddate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(enddate) && DataValidator.IsDateTime(enddate))
                    {
                        // e.g. enddate 2024-03-10 gives Create_Date<'2024-03-11', so the whole end
                        // day counts.
                        string dayAfterEndText = DateTime.Parse(enddate).AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        whereSQL += " AND Create_Date<'" + dayAfterEndText + "'";
                        this.txtEndDate.Text = enddate;
                    }

                    string daterule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(daterule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            // An unknown value makes FindByValue return null; the empty catch
                            // swallows the exception and leaves nothing selected.
                            this.ddlDateRule.Items.FindByValue(daterule).Selected = true;
                        }
                        catch
                        {
                        }
                    }
                }
                DataTable dt = statObj.Get_Huiyuanbanliqushi_ByMonth_DataList(whereSQL);

                #region
                //如果要处理月份未办理会员数，则添加如下
                //篡改原有dt，将缺少的月份行添加->dt.NewRow();
                this.dtbData = dt.Clone();
                DateTime bdate;
                // Start text that does not parse falls back to 1 January of the current year.
                if (!DateTime.TryParse(this.txtBeginDate.Text.Trim(), out bdate))
                {
                    bdate = new DateTime(DateTime.Today.Year, 1, 1);
                }
                DateTime edate = bdate;

                try
                {
                    // If this parse fails, the catch sets today, so the initial bdate value is
                    // never kept.
                    edate = DateTime.Parse(this.txtEndDate.Text.Trim());
                }
                catch
                {
                    edate = DateTime.Today;
                }

                // Stepping from the first of the start month keeps a mid-month start's own month,
                // e.g. 2024-03-15 to 2024-05-02 gives 2024.03, 2024.04 and 2024.05; an end before
                // the start gives no rows.
                for (DateTime d = new DateTime(bdate.Year, bdate.Month, 1); d <= edate; d = d.AddMonths(1))
                {
                    // Used both as the match key and as the row label, so unlike a month-only
                    // label it stays unique across years.
                    string yearMonth = d.ToString("yyyy.MM", CultureInfo.InvariantCulture);
                    DataRow drNew = this.dtbData.NewRow();

                    bool exist_flag = false;
                    foreach (DataRow r in dt.Rows)
                    {
                        string _year = r["Create_Date"].ToString();
                        // Converted before the key test, so every row scanned needs a
                        // TotalMemberCount that Convert.ToInt32 accepts.
                        string _membership_cnt = Convert.ToInt32(r["TotalMemberCount"]).ToString();

                        if (yearMonth == _year)
                        {
                            exist_flag = true;
                            drNew["Create_Date"] = yearMonth;
                            drNew["TotalMemberCount"] = _membership_cnt;
                            // The scan stops at the first row with this key, so a later duplicate
                            // is ignored.
                            this.dtbData.Rows.Add(drNew);
                            break;
                        }
                    }

                    // A month absent from the results still gets a row, with a count of 0.
                    if (!exist_flag)
                    {
                        //体宽行，插入新会员办理数值为0
                        drNew["Create_Date"] = yearMonth;
                        drNew["TotalMemberCount"] = "0";
                        this.dtbData.Rows.Add(drNew);
                    }
                }

                #endregion

                this.myRepeater.DataSource = this.dtbData;
                this.myRepeater.DataBind();
            }
        }
        /// <summary>
        /// Runs on the postback and only redirects; Page_Load rebuilds the filter on the resulting
        /// GET.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string daterule = this.ddlDateRule.SelectedValue;
            string begindate = this.txtBeginDate.Text.Trim();
            string enddate = this.txtEndDate.Text.Trim();

            // An empty box becomes an empty parameter, which the query-string path ignores.
            string param = "begindate=" + begindate + "&enddate=" + enddate + "&daterule=" + daterule + "&issearch=1";

            Response.Redirect(Request.CurrentExecutionFilePath + "?" + param, true);
        }
    }
}
