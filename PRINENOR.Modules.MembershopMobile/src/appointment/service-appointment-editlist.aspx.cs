/*
 * Lists a shop's non-cancelled service appointments for paged editing. On first load, Page_Load
 * builds a SQL filter from the query string, defaulting to today onward. It counts the matching
 * rows and stores the filter and paging figures in SqlCondition, RdCnt and PageCnt as well as in
 * hidden fields. A request carrying act=PageTo writes only what PageTo returns and ends the
 * response. LoadMainData overrides the base hook that fetches one page ordered by date and renders
 * myRepeater to a string.
 */
namespace PRINENOR.Modules.MembershopMobile.appointment
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using PRINENOR.Controls;
    using PRINENOR.Modules.Membershop.Core.Business.Appointment;
    using static PRINENOR.Modules.Membershop.Core.Enums.ServiceAppointment;
    using PRINENOR.Modules.MembershopMobile.WebBase;
    using PRINENOR.Utils;

    public class service_appointment_editlist : BasePage_EditList_Pager_NoFresh_Model1
    {
        protected HtmlForm Form1;
   
        protected Repeater myRepeater;
 
        protected PRINENOR.Controls.TextBox txtKeywords;
        /// <summary>
        /// Business object used both for the row count in Page_Load and for each page query in
        /// LoadMainData.
        /// </summary>
        private ServiceAppointment srvAppointment = new ServiceAppointment();

        protected PRINENOR.Controls.TextBox txtEndDate;
        protected HiddenField hfCurrPage;
        protected HiddenField hfCustomArgs;
        protected HiddenField hfPageCnt;
        protected HiddenField hfPageSize;
        protected HiddenField hfRdCnt;
        protected HiddenField hfSQLCondition;
        protected Literal ltStatDateRange;
        protected PRINENOR.Controls.TextBox txtBeginDate;

        private void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act turns the request into a bare response instead of a rendered page.
            string act = base.Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool success = false;
                string message = null;
                string content = string.Empty;
               
                if ((act != null) && (act == "PageTo"))
                {
                    content = this.PageTo();
                    base.Response.Write(content);
                    base.Response.End();
                    return;
                }
              
                message = "未知的参数值：act=" + act;
                // success is never set in this branch, so any act other than PageTo ends in
                // ResponseError with the unknown-value message.
                if (success)
                {
                    this.ResponseOk();
                }
                else
                {
                    this.ResponseError(message);
                }
                return;
            }
            // Filter and paging state are built only when the page is first requested, not on
            // postback.
            if (!this.Page.IsPostBack)
            {
                base.SaveCurrentPageIndex(this.hfCurrPage);
                this.IfSearch = false;
                // Status is compared against the enum's numeric value (format "d"), so every
                // listing is scoped to the current shop and excludes cancelled appointments.
                this.SqlCondition = "Shop_Code='" + base.ShopCode + "' AND Status<>'" + AppointmentStatus.Canceled.ToString("d")  + "'";
                // Without issearch the list defaults to appointments from today onward, and the
                // label shows the today text.
                if (base.Request.QueryString["issearch"] == null)
                {
                    DateTime today = DateTime.Today;
                    string todayString = today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    this.SqlCondition = this.SqlCondition + " AND Appointment_Date>='" + todayString + "'";
                    this.IfSearch = true;
                    this.ltStatDateRange.Text = "今天";
                }
                else
                {
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(base.Request.QueryString["keywords"]);
                    string str3 = "1";
                    if ((!string.IsNullOrEmpty(keywords) && !string.IsNullOrEmpty(str3)))
                    {
                        // After SecurityHelper filtering, the keyword is matched as a substring of
                        // either the item name or the member name.
                        this.SqlCondition = this.SqlCondition + " AND (Item_Name LIKE '%" + keywords + "%' OR Member_Name LIKE '%" + keywords + "%')";
                        this.txtKeywords.Text = keywords;
                        this.IfSearch = true;
                    }
                    string beginDate = base.Request.QueryString["begindate"];
                    // Only values DataValidator accepts as dates are used; anything else is
                    // ignored and leaves the filter, textbox and label unchanged.
                    if ((!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate)))
                    {
                        this.SqlCondition = this.SqlCondition + " AND Appointment_Date>='" + beginDate + "'";
                        this.IfSearch = true;
                        this.ltStatDateRange.Text=DateTime.Parse(beginDate).ToString("yyyy年MM月dd日", CultureInfo.InvariantCulture);
                        this.txtBeginDate.Text = beginDate;
                    }
                    string endDate = base.Request.QueryString["enddate"];
                    if ((!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate)))
                    {
                        // The end bound is made exclusive on the following day so that
                        // appointments at any time on the end day match: end day D becomes
                        // Appointment_Date < D+1 in yyyy-MM-dd form.
                        DateTime dayAfterEnd = DateTime.Parse(endDate);
                        dayAfterEnd = dayAfterEnd.AddDays(1.0);
                        string dayAfterEndString = dayAfterEnd.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        this.SqlCondition = this.SqlCondition + " AND Appointment_Date<'" + dayAfterEndString + "'";
                        this.IfSearch = true;
                        // The end date is appended to whatever the begin date set, giving "begin ~
                        // end", or just " ~ end" when no valid begin date was given.
                        this.ltStatDateRange.Text = this.ltStatDateRange.Text + " ~ " + DateTime.Parse(endDate).ToString("MM月dd日", CultureInfo.InvariantCulture);
                        this.txtEndDate.Text = endDate;
                    }
                    // A single-day range replaces the "begin ~ end" label with just that day, or
                    // with the today text when that day is today; the comparison is on raw
                    // strings, so both must be written identically.
                    if ((!string.IsNullOrEmpty(beginDate) && beginDate.Equals(endDate)) && DataValidator.IsDateTime(beginDate))
                    {
                        if (beginDate.Equals(DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)))
                        {
                            this.ltStatDateRange.Text = "今天";
                        }
                        else
                        {
                            this.ltStatDateRange.Text = DateTime.Parse(beginDate).ToString("MM月dd日", CultureInfo.InvariantCulture);
                        }
                    }
                }
                // The count and page count are computed once for the final filter and copied into
                // hidden fields on the rendered page.
                this.RdCnt = srvAppointment.GetDataListCnt(this.SqlCondition);
                this.PageCnt = base.GetPageCount(this.RdCnt, this.PageSize);
                this.hfSQLCondition.Value = this.SqlCondition;
                this.hfRdCnt.Value = this.RdCnt.ToString();
                this.hfPageCnt.Value = this.PageCnt.ToString();
                this.hfPageSize.Value = this.PageSize.ToString();
            }
        }

        /// <summary>
        /// Reads the page's own SqlCondition and PageSize properties rather than the sqlCondition
        /// and pageSize arguments, binds the result with the pager and returns the rendered
        /// repeater HTML; on any exception it returns false with the exception message in result.
        /// </summary>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                string orderBy = "Appointment_Date ASC";
                DataTable dt = srvAppointment.GetDataList(currPage, PageSize, this.SqlCondition, orderBy);
                this.BindDataAndPager(currPage, dt);
                result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
                return true;
            }
            catch (Exception exception)
            {
                result = exception.Message;
                return false;
            }
        }

        /// <summary>
        /// Supplies myRepeater to the base class as its main data repeater.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return this.myRepeater;
            }
        }
    }
}
