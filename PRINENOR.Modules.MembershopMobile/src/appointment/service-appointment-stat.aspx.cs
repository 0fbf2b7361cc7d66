/*
 * Shows a statistics list of a shop's confirmed service appointments within a date range, all on a
 * single page. On first load it builds the filter and order from the query string, defaulting to
 * today onward. It counts the rows of the full stat list and records the filter, count, page count
 * and order in hidden fields. An act=PageTo request returns only PageTo's output, while
 * LoadMainData refetches the whole list with a checked order and renders rpMain to HTML.
 */
namespace PRINENOR.Modules.MembershopMobile.appointment
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using PRINENOR.Controls;
    using PRINENOR.Modules.Membershop.Core.Business.Appointment;
    using static PRINENOR.Modules.Membershop.Core.Enums.ServiceAppointment;
    using PRINENOR.Modules.MembershopMobile.WebBase;
    using PRINENOR.Utils;

    public class service_appointment_stat : BasePage_EditList_Pager_NoFresh_Model1
    {
        protected HtmlForm Form1;
   
        protected Literal ltStatDateRange;
 
        protected Repeater rpMain;
        /// <summary>
        /// Business object queried for the stat list in both Page_Load and LoadMainData.
        /// </summary>
        private ServiceAppointment srvAppointment = new ServiceAppointment();
        protected PRINENOR.Controls.TextBox txtBeginDate;
        protected PRINENOR.Controls.TextBox txtEndDate;
        protected HiddenField hfCurrPage;
        protected HiddenField hfCustomArgs;
        protected HiddenField hfPageCnt;
        protected HiddenField hfPageSize;
        protected HiddenField hfRdCnt;
        protected HiddenField hfSQLCondition;
        

        private void Page_Load(object sender, EventArgs e)
        {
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
                if (success)
                {
                    this.ResponseOk();
                }
                else
                {
                    // success stays false, so any act other than PageTo is answered with
                    // ResponseError and the unknown-value message.
                    this.ResponseError(message);
                }
                return;
            }
            // Filter, order and counts are set only when the page is first requested, not on
            // postback.
            if (!this.Page.IsPostBack)
            {
                base.SaveCurrentPageIndex(this.hfCurrPage);
                
                this.IfSearch = true;
                // Rows are limited to the current shop and to the Confirmed status, compared by
                // its numeric enum value.
                this.SqlCondition = string.Concat(new object[] { "Shop_Code='", this.ShopCode, "' AND (Status='", AppointmentStatus.Confirmed.ToString("d"), "' OR Status='", AppointmentStatus.Confirmed.ToString("d"), "')" });
                // This default order is also written to hfCustomArgs at the end of the first load.
                this.OrderBy = "Appointment_Date ASC";
                // Without issearch, the begin box is prefilled with today and the label reads ">=
                // " plus today as MM.dd; no end bound is applied.
                if (base.Request.QueryString["issearch"] == null)
                {
                    DateTime today = DateTime.Today;
                    this.txtBeginDate.Text = today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    this.SqlCondition = this.SqlCondition + " AND Appointment_Date>='" + this.txtBeginDate.Text + "'";
                    this.IfSearch = true;
                    this.ltStatDateRange.Text = ">= " + DateHelper.GetShortDateString(today, "MM.dd");
                }
                else
                {
                    string beginDate = base.Request.QueryString["begindate"];
                    // Missing or invalid dates are skipped, leaving the filter, textbox and label
                    // untouched.
                    if ((!string.IsNullOrEmpty(beginDate) && DataValidator.IsDateTime(beginDate)))
                    {
                        this.SqlCondition = this.SqlCondition + " AND Appointment_Date>='" + beginDate + "'";
                        this.txtBeginDate.Text = beginDate;
                        this.ltStatDateRange.Text = DateHelper.GetShortDateString(DateTime.Parse(beginDate), "MM.dd");
                    }
                    string endDate = base.Request.QueryString["enddate"];
                    if ((!string.IsNullOrEmpty(endDate) && DataValidator.IsDateTime(endDate)))
                    {
                        // The end date is made exclusive on the next day so the whole end day is
                        // included: end day D becomes Appointment_Date < D+1.
                        DateTime dayAfterEnd = DateTime.Parse(endDate);
                        dayAfterEnd = dayAfterEnd.AddDays(1.0);
                        string dayAfterEndString = dayAfterEnd.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        this.SqlCondition = this.SqlCondition + " AND Appointment_Date<'" + dayAfterEndString + "'";
                        this.txtEndDate.Text = endDate;
                        this.ltStatDateRange.Text = this.ltStatDateRange.Text + " ~ " + DateHelper.GetShortDateString(DateTime.Parse(endDate), "MM.dd");
                    }
                    // A single-day range collapses the label to that day, or to the today text
                    // when it is today; the raw strings must match exactly.
                    if ((!string.IsNullOrEmpty(beginDate) && beginDate.Equals(endDate)) && DataValidator.IsDateTime(beginDate))
                    {
                        if (beginDate.Equals(DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)))
                        {
                            this.ltStatDateRange.Text = "今天";
                        }
                        else
                        {
                            this.ltStatDateRange.Text = DateHelper.GetShortDateString(DateTime.Parse(beginDate), "MM.dd");
                        }
                    }
                }
                // The count is the row count of the full stat result, and PageCnt is fixed at 1
                // because LoadMainData always fetches the whole list.
                this.RdCnt = this.srvAppointment.GetAppointmentStatDataList(this.SqlCondition, this.OrderBy).Rows.Count;
                this.PageCnt = 1;
                this.hfSQLCondition.Value = this.SqlCondition;
                this.hfRdCnt.Value = this.RdCnt.ToString();
                this.hfPageCnt.Value = this.PageCnt.ToString();
                this.hfPageSize.Value = this.PageSize.ToString();
                this.hfCustomArgs.Value = this.OrderBy;
            }
        }

        /// <summary>
        /// The query uses neither currPage nor pageSize: it fetches the full stat list with the
        /// page's SqlCondition, binds it with the pager and returns rpMain rendered to HTML, or
        /// returns false with the exception message.
        /// </summary>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                // The order is taken from the request's customArgs value, not from the OrderBy
                // property.
                string orderBy = Page.Request["customArgs"];
                // A non-empty order must be a comma-separated list of optionally table-qualified
                // names, each with an optional ASC or DESC. For example, "Appointment_Date DESC,
                // t.Item_Name" passes, while "Appointment_Date)" fails and falls back to ascending
                // date. An empty value is passed on unchanged.
                if (!string.IsNullOrEmpty(orderBy) && !Regex.IsMatch(orderBy, @"^\s*\w+(\.\w+)?(\s+(ASC|DESC))?(\s*,\s*\w+(\.\w+)?(\s+(ASC|DESC))?)*\s*$", RegexOptions.IgnoreCase))
                {
                    orderBy = "Appointment_Date ASC";
                }
                DataTable dt=srvAppointment.GetAppointmentStatDataList(this.SqlCondition, orderBy);
                this.BindDataAndPager(currPage, dt);
                result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                return true;
            }
            catch (Exception exception)
            {
                result = exception.Message;
                return false;
            }
        }

        /// <summary>
        /// Supplies rpMain to the base class as its main data repeater.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return this.rpMain;
            }
        }
    }
}
