/*
 * Lists consume charge records for the current shop with paging, filters and summed totals. On
 * first load, Page_Load builds a SQL WHERE string from query-string filters, defaulting to today.
 * It counts the matching rows, stores four totals in ViewState, and copies the condition and
 * paging figures into hidden fields. A request carrying act=PageTo instead writes the PageTo
 * result straight to the response and stops. LoadMainData, the override the pager base class hooks
 * into, fetches one page through ChargeMaster, binds it to myRepeater and returns the repeater
 * rendered as HTML.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Controls;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using static PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge;
using static PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter;

namespace PRINENOR.Modules.MembershopMobile.query.bizlog
{
    public class consume_charge_list : PRINENOR.Modules.MembershopMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtKeywords;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        protected System.Web.UI.WebControls.HiddenField hfRdCnt;
        protected System.Web.UI.WebControls.HiddenField hfPageSize;
        protected System.Web.UI.WebControls.HiddenField hfPageCnt;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        protected System.Web.UI.WebControls.HiddenField hfSQLCondition;
        protected System.Web.UI.WebControls.HiddenField hfCustomArgs;
        protected System.Web.UI.WebControls.Literal ltStatDateRange;
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected System.Web.UI.WebControls.DropDownList ddlChargeBizType;
        protected PRINENOR.Controls.TextBox txtMerchant;
        protected PRINENOR.Controls.TextBox txtKeywords2;

        /// <summary>
        /// Shared by Page_Load for the count and totals and by LoadMainData for the page rows, so
        /// both work from the same SqlCondition.
        /// </summary>
        private ChargeMaster chargeBook = new ChargeMaster();

        // 总计消费金额
        protected decimal TotalCosts
        {
            // All four totals are backed by ViewState so they survive postbacks. Convert.ToDecimal
            // turns a missing (null) entry into 0, so a total read before Page_Load sets it is 0.
            get { return Convert.ToDecimal(ViewState["TotalCosts"]); }

            set { ViewState["TotalCosts"] = value; }
        }

        // 总计折扣金额
        protected decimal TotalDiscounts
        {
            get { return Convert.ToDecimal(ViewState["TotalDiscounts"]); }

            set { ViewState["TotalDiscounts"] = value; }
        }

        // 总计应付金额
        protected decimal TotalCharges
        {
            get { return Convert.ToDecimal(ViewState["TotalCharges"]); }

            set { ViewState["TotalCharges"] = value; }
        }

        // 总计实际收款金额
        protected decimal TotalPayAmount
        {
            get { return Convert.ToDecimal(ViewState["TotalPayAmount"]); }

            set { ViewState["TotalPayAmount"] = value; }
        }

        /// <summary>
        /// Assigned only in LoadMainData, so it stays null until a page of data has been loaded.
        /// </summary>
        private string _System_Apply_Mode;
        protected string System_Apply_Mode
        {
            get { return _System_Apply_Mode; }
        }

        private void Page_Load(object sender, EventArgs e)
        {
            // When act is present the request is handled as a command, and normal page setup below
            // never runs. Only PageTo is recognised; any other value goes to ResponseError with
            // the value quoted in the message.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool IfResponseOk = false;
                string msg = null;
                string result = string.Empty;
                switch (act)
                {
                    case "PageTo":
                        result = PageTo();
                        Response.Write(result);
                        // Ending the response here keeps the page markup from being appended after
                        // the written result.
                        Response.End();
                        return;
                    default:
                        msg = "未知的参数值：act=" + act;
                        break;
                }
                if (IfResponseOk)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(msg);
                }
                return;
            }
            if (!IsPostBack)
            {
                // Filled before the filters are read so that a chargebiztype from the query string
                // can be selected in it further down.
                LoadChargeBizTypeItems();

                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // Every condition starts scoped to the current shop; each filter below only
                // appends an AND clause to it.
                SqlCondition = "Shop_Code='" + ShopCode + "'";

                string strSearch = Request.QueryString["issearch"];

                // With no issearch parameter at all, the list opens on today's records. It matches
                // Operate_Date from today's midnight with no upper bound, and the label shows 今天.
                if (strSearch == null)
                {
                    // 设置查询条件的缺省值为：当天
                    DateTime dtNow = DateTime.Today;
                    string strDateFirst = dtNow.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    SqlCondition += " AND Operate_Date>='" + strDateFirst + "'";
                    IfSearch = true;
                    ltStatDateRange.Text = "今天";
                }
                else
                {
                    // 收款业务类型
                    int chargebiztype = context.GetIntFromQueryString("chargebiztype");
                    // A value of -1 is taken as no type given. Otherwise the type is filtered on
                    // and also pre-selected in the drop-down.
                    if (chargebiztype != -1)
                    {
                        SqlCondition = SqlCondition + " AND Charge_Biz_Type='" + chargebiztype.ToString() + "'";
                        IfSearch = true;
                        try
                        {
                            // 选中下拉列表
                            ddlChargeBizType.ClearSelection();
                            // FindByValue returns null for a value not in the list. The resulting
                            // exception is swallowed, leaving the drop-down with nothing selected.
                            ddlChargeBizType.Items.FindByValue(chargebiztype.ToString()).Selected = true;
                        }
                        catch { }
                    }

                    // 搜索会员信息
                    string keywords = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    string searchfield = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["searchfield"]);
                    // The filter needs searchfield to be non-empty, but the clause always matches
                    // keywords as a substring of Name, MobileNo or BizNo, whatever searchfield
                    // holds.
                    if (!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(searchfield))
                    {
                        SqlCondition += " AND ([Name] LIKE '%" + keywords + "%' OR MobileNo LIKE '%" + keywords + "%' OR BizNo LIKE '%" + keywords + "%')";
                        txtKeywords.Text = keywords;
                        IfSearch = true;
                    }

                    // 搜索商户信息
                    string merchant = PRINENOR.Utils.SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["merchant"]);
                    // The merchant text matches as a substring of either the merchant name or the
                    // merchant code.
                    if (!string.IsNullOrEmpty(merchant))
                    {
                        SqlCondition += " AND (Merchant_Name LIKE '%" + merchant + "%' OR Merchant_Code LIKE '%" + merchant + "%')";
                        txtMerchant.Text = merchant;
                        IfSearch = true;
                    }

                    string strBeginDate = Request.QueryString["begindate"];
                    // Only strings DataValidator accepts as dates are used. The raw string goes
                    // into the condition, and the label shows it as yyyy.MM.dd.
                    if (!string.IsNullOrEmpty(strBeginDate) && PRINENOR.Utils.DataValidator.IsDateTime(strBeginDate))
                    {
                        SqlCondition += " AND Operate_Date>='" + strBeginDate + "'";
                        IfSearch = true;
                        ltStatDateRange.Text = DateTime.Parse(strBeginDate).ToString("yyyy.MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                        txtBeginDate.Text = strBeginDate;
                    }

                    string strEndDate = Request.QueryString["enddate"];
                    if (!string.IsNullOrEmpty(strEndDate) && PRINENOR.Utils.DataValidator.IsDateTime(strEndDate))
                    {
                        DateTime dtEnd = DateTime.Parse(strEndDate);
                        // The upper bound is exclusive and moved one day ahead so the whole end
                        // day is included. An end date of day D becomes Operate_Date < D+1 in
                        // yyyy-MM-dd, matching rows stamped at any time on D.
                        DateTime dtTemp = dtEnd.AddDays(1);

                        string strCompleteTimeEnd = dtTemp.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                        SqlCondition += " AND Operate_Date<'" + strCompleteTimeEnd + "'";
                        IfSearch = true;
                        // Appends " ~ MM.dd" to the label, so with both dates set it reads like
                        // "yyyy.MM.dd ~ MM.dd".
                        ltStatDateRange.Text += " ~ " + DateTime.Parse(strEndDate).ToString("MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                        txtEndDate.Text = strEndDate;
                    }

                    // A single-day range replaces that label with 今天 when the day is today,
                    // otherwise with just MM.dd. The check is plain string equality, so both dates
                    // must be written identically to count as one day.
                    if (!string.IsNullOrEmpty(strBeginDate) && strBeginDate.Equals(strEndDate) && PRINENOR.Utils.DataValidator.IsDateTime(strBeginDate))
                    {
                        if (strBeginDate.Equals(DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)))
                        {
                            ltStatDateRange.Text = "今天";
                        }
                        else
                        {
                            ltStatDateRange.Text = DateTime.Parse(strBeginDate).ToString("MM.dd", System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }
                }

                // The record count and page count are computed once from the final condition;
                // GetPageCount derives the page total from RdCnt and PageSize.
                RdCnt = chargeBook.GetDataListCnt(SqlCondition);
                PageCnt = GetPageCount(RdCnt, PageSize);

                // Copied into hidden fields so the rendered page carries the filter and paging
                // figures with it.
                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();

                decimal totalCosts = 0.0M;
                decimal totalDiscounts = 0.0M;
                decimal totalCharges = 0.0M;
                decimal totalPayAmounts = 0.0M;
                // The totals cover every row matching the condition, not only the rows on the
                // current page.
                chargeBook.GetTotalCharges(SqlCondition, out totalCosts, out totalDiscounts, out totalCharges, out totalPayAmounts);
                TotalCosts = totalCosts;
                TotalDiscounts = totalDiscounts;
                TotalCharges = totalCharges;
                TotalPayAmount = totalPayAmounts;
            }
        }

        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;

            try
            {
                // Set before binding so that markup reading System_Apply_Mode gets the configured
                // value while the repeater items are bound.
                _System_Apply_Mode = this.SystemConfig.BizConfigInfo.System_Apply_Mode;

                // On SQL2000 the ID is cast to int for ordering; otherwise Charge_ID is sorted as
                // stored. Both orders are by descending Charge_ID.
                string SQLOrderBy = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(Charge_ID as int) DESC" : "Charge_ID DESC";

                // Fetches only the rows of currPage in that order, which BindDataAndPager then
                // binds along with the pager state.
                System.Data.DataTable dtbData = chargeBook.GetDataList(currPage, PageSize, SqlCondition, SQLOrderBy);
                BindDataAndPager(currPage, dtbData);

                PRINENOR.Utils.Control control = new PRINENOR.Utils.Control();
                // The bound repeater is rendered to an HTML string, which becomes result for the
                // caller to send back.
                result = control.RenderControl(this.myRepeater);

                return true;
            }
            catch (Exception ex)
            {
                // On any failure the exception message takes the place of the HTML, and false
                // tells the caller the load failed.
                result = ex.Message;

                return false;
            }
        }

        public void LoadChargeBizTypeItems()
        {
            // The empty first item, with an empty value, lets the user choose no business type.
            ddlChargeBizType.Items.Add(new ListItem("", ""));
            Array enumValues = Enum.GetValues(typeof(PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.ChargeBizType));
            // Each ChargeBizType member is added with its integer as the item value and the
            // converter's text as the label; the foreach unboxes every member to int.
            foreach (int it in enumValues)
            {
                ListItem item = new ListItem(PRINENOR.Modules.Membershop.Core.Enums.ConsumeChargeConverter.ConsumeBizTypeConverter.Convert_Value_ToText(it.ToString()), it.ToString());
                ddlChargeBizType.Items.Add(item);
            }
        }

        /// <summary>
        /// Hands myRepeater to the pager base class as the control it binds page data into.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }
    }
}
