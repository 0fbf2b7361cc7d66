/*
 * Shows the current shop's charges for each day in a date range, filling any day that has no data
 * with 0.00. On the first GET, Page_Load builds a filter string from the shop and Operate_Date
 * bounds and fetches the daily totals. It then walks every calendar day between the begin and end
 * text boxes, copying the matching row or adding a zero row, and binds the result. Searching
 * redirects back with the criteria in the query string, so the page rebuilds from the URL each
 * time.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Utils;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Business.Query;

namespace PRINENOR.Modules.Membershop.leaderquery
{
    public class sale_jingyingqushi_byday : PRINENOR.Modules.Membershop.WebBase.BasePage_Edit
    {
        public DataTable dtbData;
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater rpMain;
        protected Label lblHidden;
        Stat statObj = new Stat();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)//如果是第一次加载该页
            {
                // The filter starts with the shop, and date conditions are appended with AND.
                string strFilter = "Shop_Code='" + ShopCode + "'";

                #region 如果没有出现“issearch”参数，则进行默认值赋值
                if (Request.QueryString["issearch"] == null)
                {
                    // The default range covers the last seven days, including today.
                    DateTime newBeginDateDefault = DateTime.Today.AddDays(-6);
                    DateTime newEndDateDefault = DateTime.Today;

                    txtBeginDate.Text = newBeginDateDefault.ToString("yyyy-MM-dd");
                    txtEndDate.Text = newEndDateDefault.ToString("yyyy-MM-dd");

                    string beginDate = newBeginDateDefault.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    string endDate = newEndDateDefault.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // The upper bound is the day after the end date with '<', so all of today is
                    // included.
                    strFilter += " AND Operate_Date>='" + beginDate + "' AND Operate_Date<'" + endDate + "'";
                }
                else
                {
                    #region 如果指定了“开始日期”
                    string beginDate = Request.QueryString["begindate"];
                    if (!String.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        // Adds a lower bound only for a valid begindate; otherwise no lower limit
                        // is applied.
                        strFilter += " AND Operate_Date>='" + DateTime.Parse(beginDate).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "'";

                        this.txtBeginDate.Text = beginDate;//将时间参数赋值到前段控件
                    }
                    #endregion
                    #region 如果指定了“结束日期”
                    string endDate = Request.QueryString["enddate"];
                    if (!String.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        DateTime newEndDate = DateTime.Parse(endDate);
                        string strEndDate = newEndDate.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        // The next-day '<' rule includes the whole end day; an invalid or missing
                        // enddate adds no upper bound.
                        strFilter += " AND Operate_Date<'" + strEndDate + "'";

                        this.txtEndDate.Text = endDate;//将时间参数赋值到前段控件
                    }
                    #endregion

                    #region 快捷日期范围
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!String.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            this.ddlDateRule.ClearSelection();
                            // An unknown daterule throws on the null item, and the catch leaves
                            // nothing selected.
                            this.ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                    #endregion

                }
                #endregion



                // The result must not be null, because Clone is called on it next.
                DataTable dtbChargesList = statObj.Get_Jingyingqushi_ByDay_DataList(strFilter);

                // Clone copies the columns but no rows, so dtbData starts empty with the same
                // ChargeDate and TotalCharges columns.
                dtbData = dtbChargesList.Clone();

                // The day loop is driven by the text boxes, not the filter. An empty or
                // unparsable begin box falls back to the start of the default range.
                DateTime begindate;
                if (!DateTime.TryParse(this.txtBeginDate.Text.Trim(), out begindate))
                {
                    begindate = DateTime.Today.AddDays(-6);
                }
                DateTime enddate = begindate;

                try
                {
                    // If the end box cannot be parsed, the range ends today. An end earlier than
                    // the begin produces no rows.
                    enddate = DateTime.Parse(this.txtEndDate.Text.Trim());
                }
                catch { enddate = DateTime.Today; }

                // Produces exactly one row per calendar day, inclusive at both ends; a begin on
                // the 1st and an end on the 3rd give three rows.
                for (DateTime dt = begindate; dt <= enddate; dt = dt.AddDays(1))
                {
                    // Produces the same two-digit text used to match ChargeDate; for example,
                    // month 3 day 5 gives 03.05.
                    string chargedate = dt.ToString("MM.dd", System.Globalization.CultureInfo.InvariantCulture);

                    DataRow dr = dtbData.NewRow();

                    bool hasValue = false;

                    foreach (DataRow drTable in dtbChargesList.Rows)
                    {
                        string chargedateRowValue = drTable["ChargeDate"].ToString();
                        // Formats each total with two decimals; for example, 12.5 becomes 12.50.
                        string chargesRowValue = Convert.ToDecimal(drTable["TotalCharges"]).ToString("f2");

                        if (chargedate == chargedateRowValue)
                        {
                            hasValue = true;

                            dr["ChargeDate"] = chargedate;
                            dr["TotalCharges"] = chargesRowValue;

                            // The first matching source row is used, and break stops the search
                            // for that day.
                            dtbData.Rows.Add(dr);

                            break;
                        }

                    }

                    if (!hasValue)
                    {
                        dr["ChargeDate"] = chargedate;
                        // Days with no matching row still get a row, with a 0.00 total, so the
                        // days in the output stay consecutive.
                        dr["TotalCharges"] = "0.00";
                        dtbData.Rows.Add(dr);
                    }


                }

                // Binds the filled day list, not the raw query result.
                rpMain.DataSource = dtbData;
                rpMain.DataBind();


            }
        }

        #region btnSearch_Click 搜索查询
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string dateRule = ddlDateRule.SelectedValue;
            string strBeginDate = this.txtBeginDate.Text.Trim();
            string strEndDate = this.txtEndDate.Text.Trim();

            string querystring = "begindate=" + strBeginDate + "&enddate=" + strEndDate + "&daterule=" + dateRule + "&issearch=1";
            Page.Response.Redirect(Request.CurrentExecutionFilePath + "?" + querystring, true);
        }

        #endregion
    }
}
