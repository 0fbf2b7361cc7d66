/*
 * Lists one member's consumption charges of two business types (normal and point-card), filtered
 * by operate date and paged through asynchronous calls. Page_Load does its query setup only on the
 * first request. It builds SqlCondition from the member ID and the date filters, then stores the
 * record count and the four money totals, which view state carries across later page requests. Act
 * handles "PageTo" by calling LoadMainData with the stored condition and returning the rendered
 * repeater. The search button never filters in place; it redirects with the filters in the query
 * string so that Page_Load rebuilds the condition.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using System.Globalization;

using static PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge;
namespace PRINENOR.Modules.Membershop.member.memberinfo
{
    public class member_chargebook_list : PRINENOR.Modules.Membershop.WebBase.BasePage_EditList_Pager_NoFresh
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected UpdatePanel UpdatePanel1;
        protected DropDownList ddlDateRule;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected Button btnSearch;
        protected Repeater rpMain;
        protected HiddenField hfCurrPage;

        /// <summary>
        /// Business object that supplies the record count, the totals and each page of rows.
        /// </summary>
        private ChargeMaster chargeBook = new ChargeMaster();
        private string memberID;
        /// <summary>
        /// Reading a total before Page_Load has stored one yields 0, because Convert.ToDecimal maps
        /// a null view-state entry to zero.
        /// </summary>
        protected decimal TotalCosts
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalCosts"]);
            }
            set
            {
                ViewState["TotalCosts"] = value;
            }
        }

        protected decimal TotalDiscounts
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalDiscounts"]);
            }
            set
            {
                ViewState["TotalDiscounts"] = value;
            }
        }

        protected decimal TotalCharges
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalCharges"]);
            }
            set
            {
                ViewState["TotalCharges"] = value;
            }
        }

        protected decimal TotalPayAmount
        {
            get
            {
                return Convert.ToDecimal(ViewState["TotalPayAmount"]);
            }
            set
            {
                ViewState["TotalPayAmount"] = value;
            }
        }

        private void Page_Load(object sender, EventArgs e)
        {
            memberID = context.GetStringFromQueryString("memberid");
            // Response.End stops the request, so every later step can rely on memberID being set.
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                // IfSearch starts false and becomes true only when a date clause is appended
                // below.
                IfSearch = false;
                //会员充值
                SqlCondition = "MemberID='" + memberID.Replace("'", "''") + "' AND (Charge_Biz_Type='" + ((int)ChargeBizType.NormalConsumeCharge).ToString("d") + "' OR Charge_Biz_Type='" + ((int)ChargeBizType.PointCardConsumeCharge).ToString("d") + "')";

                // Without the issearch flag the list defaults to the last six months. AddMonths
                // clamps to the last valid day, so from the 31st of August the list starts on the
                // last day of February.
                if (Request.QueryString["issearch"] == null)
                {
                    txtBeginDate.Text = DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition += " AND Operate_Date>='" + txtBeginDate.Text + "'";
                    IfSearch = true;
                }
                else
                {
                    string staBeginDate = Request.QueryString["begindate"];
                    if (!string.IsNullOrEmpty(staBeginDate) && DataValidator.IsDateTime(staBeginDate))
                    {
                        SqlCondition += " AND Operate_Date>='" + staBeginDate + "'";
                        txtBeginDate.Text = staBeginDate;
                        IfSearch = true;
                    }

                    string staEndDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(staEndDate) && DataValidator.IsDateTime(staEndDate))
                    {
                        DateTime dt = DateTime.Parse(staEndDate);
                        string dtNextDay = dt.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        // The next-day bound with "<" keeps records from any time on the end day.
                        // An end date on the 31st of a month becomes "< the 1st of the next
                        // month", whereas "<=" on the bare date would drop rows after midnight.
                        SqlCondition += " AND Operate_Date<'" + dtNextDay + "'";
                        txtEndDate.Text = staEndDate;
                        IfSearch = true;
                    }

                    // An unknown daterule makes FindByValue return null. The empty catch then
                    // leaves nothing explicitly selected, because ClearSelection has already run.
                    string dateRule = context.GetStringFromQueryString("daterule");
                    if (!string.IsNullOrEmpty(dateRule))
                    {
                        try
                        {
                            ddlDateRule.ClearSelection();
                            ddlDateRule.Items.FindByValue(dateRule).Selected = true;
                        }
                        catch { }
                    }
                }

                //计算总充值
                RdCnt = chargeBook.GetDataListCnt(SqlCondition);
                decimal tcost = new decimal(0.0);
                decimal tdis = new decimal(0.0);
                decimal tchg = new decimal(0.0);
                decimal tpay = new decimal(0.0);
                // The count and these totals cover the whole filtered set, not one page. They are
                // computed only on the first load, so paging reuses them from view state without
                // querying again.
                chargeBook.GetTotalCharges(SqlCondition, out tcost, out tdis, out tchg, out tpay);
                TotalCosts = tcost;
                TotalDiscounts = tdis;
                TotalCharges = tchg;
                TotalPayAmount = tpay;
            }
        }

        private bool LoadMainData(int currPage)
        {
            try
            {

                // On SQL Server 2000 the ID is cast to int so that, for example, 10 sorts after 9
                // rather than between 1 and 2 as it would as text.
                string orderBy = DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(Charge_ID as int) ASC" : "Charge_ID ASC";
                DataTable dt = chargeBook.GetDataList(currPage, PageSize, SqlCondition, orderBy);
                BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception exp)
            {
                // The exception message goes back through result, and Act then skips rendering.
                result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")//切换到指定页码并重新绑定表格
            {
                if (!LoadMainData(Int32.Parse(pageIndex)))
                {
                    return;
                }
                // For a page change only the repeater's HTML is returned.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
            }
            else
            {
                // customArg must contain a '$', or reading the second part throws.
                string ids = customArg.Split('$')[1];
                string returnValue = customArg.Split('$')[0];

                if (returnValue.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
            }
        }

        /// <summary>
        /// 查询数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            string dateRule = ddlDateRule.SelectedValue;
            string staBeginDate = txtBeginDate.Text.Trim();
            string staEndDate = txtEndDate.Text.Trim();

            // issearch=1 turns off the six-month default on the reloaded page, so searching with
            // both dates cleared lists all dates.
            string urlQ = "memberid=" + memberID + "&begindate=" + staBeginDate + "&enddate=" + staEndDate + "&daterule=" + dateRule + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                // A pagesize in the current URL is carried over so the page size survives the
                // search.
                urlQ += "&pagesize=" + Request.QueryString["pagesize"];
            }
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + urlQ, true);
        }

        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }
    }
}
