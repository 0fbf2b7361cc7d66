/*
 * Lists the current shop's charges in pages, with filters and overall totals. The first GET builds
 * SqlCondition from the query string, or defaults to today only, and fills the business-type
 * dropdown. It counts matching rows, derives the page count, and stores the condition and paging
 * figures in hidden fields for the client. It also writes four grand totals into ViewState. Later
 * act=PageTo callbacks reach LoadMainData, which fetches one page under that condition and returns
 * the rendered repeater HTML.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Globalization;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using System.Data;

namespace PRINENOR.Modules.MembershopMobile.consume
{
    public class consume_charge_editlist : BasePage_EditList_Pager_NoFresh_Model1
    {
        private string _System_Apply_Mode;

        protected HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtKeywords;
        protected Repeater myRepeater;
        protected HiddenField hfRdCnt;
        protected HiddenField hfPageSize;
        protected HiddenField hfPageCnt;
        protected HiddenField hfCurrPage;
        protected HiddenField hfSQLCondition;
        protected HiddenField hfCustomArgs;
        protected Literal ltStatDateRange;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected DropDownList ddlChargeBizType;
        protected PRINENOR.Controls.TextBox txtMerchant;
        protected PRINENOR.Controls.TextBox txtKeywords2;

        private ChargeMaster chargeBook = new ChargeMaster();

        protected override Repeater RpMainData
        {
            get { return myRepeater; }
        }

        /// <summary>
        /// The totals live in ViewState so postbacks keep them. Before they are first set,
        /// Convert.ToDecimal(null) yields 0.
        /// </summary>
        protected decimal TotalCosts
        {
            get { return Convert.ToDecimal(ViewState["TotalCosts"]); }
            set { ViewState["TotalCosts"] = value; }
        }

        protected decimal TotalDiscounts
        {
            get { return Convert.ToDecimal(ViewState["TotalDiscounts"]); }
            set { ViewState["TotalDiscounts"] = value; }
        }

        protected decimal TotalCharges
        {
            get { return Convert.ToDecimal(ViewState["TotalCharges"]); }
            set { ViewState["TotalCharges"] = value; }
        }

        protected decimal TotalPayAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalPayAmount"]); }
            set { ViewState["TotalPayAmount"] = value; }
        }

        /// <summary>
        /// Backed by a plain field that is filled on first load and in LoadMainData, not persisted
        /// between requests.
        /// </summary>
        protected string System_Apply_Mode
        {
            get { return _System_Apply_Mode; }
        }

        private void Page_Load(object sender, EventArgs e)
        {
            #region 执行切换

            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool actResult = false;
                string resultStr = null;
                string extResult = string.Empty;
                switch (act)
                {
                    case "PageTo":
                        extResult = PageTo();
                        Response.Write(extResult);
                        Response.End();
                        // Returns right after writing the page HTML, so only unknown act values
                        // reach ResponseError below.
                        return;
                    default:
                        resultStr = "未知的参数值：act=" + act;
                        break;
                }
                if (actResult)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(resultStr);
                }
                return;
            }

            #endregion

            if (!this.Page.IsPostBack)
            {
                _System_Apply_Mode = SystemConfig.BizConfigInfo.System_Apply_Mode;
                LoadChargeBizTypeItems();

                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;

                // Every list is limited to the logged-in shop; each filter below is ANDed onto
                // this base condition.
                SqlCondition = "Shop_Code='" + ShopCode + "'";

                // Without an issearch parameter the list defaults to charges from midnight today
                // onward, and the date label shows today.
                if (Request.QueryString["issearch"] == null)
                {
                    //默认只显示今天的交易
                    string today = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    SqlCondition += " AND Operate_Date>='" + today + "'";
                    IfSearch = true;
                    ltStatDateRange.Text = "今天";
                }
                else
                {
                    // The filter is applied even when the dropdown has no matching item;
                    // FindByValue then returns null and the empty catch swallows the resulting
                    // exception.
                    int chargeBizType = context.GetIntFromQueryString("chargebiztype");
                    if (chargeBizType != -1)
                    {
                        SqlCondition += " AND Charge_Biz_Type='" + chargeBizType.ToString() + "'";
                        IfSearch = true;
                        try
                        {
                            ddlChargeBizType.ClearSelection();
                            ddlChargeBizType.Items.FindByValue(chargeBizType.ToString()).Selected = true;
                        }
                        catch
                        {
                        }
                    }

                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    // searchField is fixed at "1", so the keyword clause depends only on whether
                    // keywords is non-empty.
                    string searchField = "1";
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchField))
                    {
                        // A keyword matches when it appears anywhere in the member name, mobile
                        // number or business number.
                        SqlCondition += " AND ([Name] LIKE '%" + keywords
                            + "%' OR MobileNo LIKE '%" + keywords
                            + "%' OR BizNo LIKE '%" + keywords + "%')";
                        txtKeywords.Text = keywords;
                        txtKeywords2.Text = keywords;
                        IfSearch = true;
                    }

                    string merchant = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["merchant"]);
                    if (!string.IsNullOrEmpty(merchant))
                    {
                        SqlCondition += " AND (Merchant_Name LIKE '%" + merchant
                            + "%' OR Merchant_Code LIKE '%" + merchant + "%')";
                        txtMerchant.Text = merchant;
                        IfSearch = true;
                    }

                    string beginDate = Request.QueryString["begindate"];
                    // The begin date is an inclusive lower bound on Operate_Date and sets the
                    // label to yyyy.MM.dd.
                    if (!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate))
                    {
                        SqlCondition += " AND Operate_Date>='" + beginDate + "'";
                        IfSearch = true;
                        ltStatDateRange.Text = DateTime.Parse(beginDate).ToString("yyyy.MM.dd", CultureInfo.InvariantCulture);
                        txtBeginDate.Text = beginDate;
                    }

                    string endDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate))
                    {
                        // The end date becomes an exclusive bound on the following day, so every
                        // time on day D is included (Operate_Date < D + 1 day).
                        string nextDay = DateTime.Parse(endDate).AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        SqlCondition += " AND Operate_Date<'" + nextDay + "'";
                        IfSearch = true;
                        // Appends to the begin-date label, giving "yyyy.MM.dd ~ MM.dd" when both
                        // dates are present.
                        ltStatDateRange.Text += " ~ " + DateTime.Parse(endDate).ToString("MM.dd", CultureInfo.InvariantCulture);
                        txtEndDate.Text = endDate;
                    }

                    //开始日期与结束日期相同时只显示一天
                    if (!string.IsNullOrEmpty(beginDate) && beginDate.Equals(endDate) && DataValidator.IsDateTime(beginDate))
                    {
                        // When begin equals end, the label collapses to a single day: the today
                        // text if that day is today, otherwise MM.dd.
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

                // Page count comes from the full row count and PageSize. The hidden fields below
                // let each PageTo callback re-run the same condition.
                RdCnt = chargeBook.GetDataListCnt(SqlCondition);

                PageCnt = GetPageCount(RdCnt, PageSize);

                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();

                decimal totalCosts = 0.0m;
                decimal totalDiscounts = 0.0m;
                decimal totalCharges = 0.0m;
                decimal totalPayAmount = 0.0m;
                // Totals cover every charge matching the condition, not only the page being shown.
                chargeBook.GetTotalCharges(SqlCondition, out totalCosts, out totalDiscounts, out totalCharges, out totalPayAmount);
                TotalCosts = totalCosts;
                TotalDiscounts = totalDiscounts;
                TotalCharges = totalCharges;
                TotalPayAmount = totalPayAmount;
            }
        }

        protected override bool LoadMainData(int currPage, int pageSize,
            string sqlCondition, out string result)
        {
            result = null;
            try
            {
                _System_Apply_Mode = SystemConfig.BizConfigInfo.System_Apply_Mode;
                // On a SQL Server 2000 database the sort casts Charge_ID to int; on others it
                // sorts the column directly, descending in both cases.
                string orderBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000
                    ? "cast(Charge_ID as int) DESC"
                    : "Charge_ID DESC";
                DataTable dtbMain = chargeBook.GetDataList(currPage, PageSize, SqlCondition, orderBy);
                base.BindDataAndPager(currPage, dtbMain);
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return true;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }

        public void LoadChargeBizTypeItems()
        {
            // The blank first item lets the user leave the business type unfiltered.
            ddlChargeBizType.Items.Add(new ListItem("", ""));
            Array bizTypes = Enum.GetValues(typeof(PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.ChargeBizType));
            ListItem item;
            // Each enum value is listed under its integer value as text, which is the same form
            // the chargebiztype query parameter is parsed from.
            foreach (int bizType in bizTypes)
            {
                item = new ListItem(
                    PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter.ConsumeBizTypeConverter.Convert_Value_ToText(bizType.ToString()),
                    bizType.ToString());
                ddlChargeBizType.Items.Add(item);
            }
        }
    }
}
