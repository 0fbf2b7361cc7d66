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
            string queryString = base.Request.QueryString["act"];
            
            if (!string.IsNullOrEmpty(queryString))
            {
                bool flag = false;
                string message = null;
                string content = string.Empty;

                string str3 = queryString;
                if ((str3 != null) && (str3 == "PageTo"))
                {
                    content = this.PageTo();
                    base.Response.Write(content);
                    base.Response.End();
                    return;
                }
               
                message = "未知的参数值：act=" + queryString;
                if (flag)
                {
                    this.ResponseOk();
                }
                else
                {
                    this.ResponseError(message);
                }
                return;
            }
            if (!this.Page.IsPostBack)
            {
                base.SaveCurrentPageIndex(this.hfCurrPage);
                
                this.IfSearch = true;
                this.SqlCondition = string.Concat(new object[] { "Shop_Code='", this.ShopCode, "' AND (Status='", AppointmentStatus.Confirmed.ToString("d"), "' OR Status='", AppointmentStatus.Confirmed.ToString("d"), "')" });
                this.OrderBy = "Appointment_Date ASC";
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
                    string str2 = base.Request.QueryString["begindate"];
                    if ((!string.IsNullOrEmpty(str2) && DataValidator.IsDateTime(str2)))
                    {
                        this.SqlCondition = this.SqlCondition + " AND Appointment_Date>='" + str2 + "'";
                        this.txtBeginDate.Text = str2;
                        this.ltStatDateRange.Text = DateHelper.GetShortDateString(DateTime.Parse(str2), "MM.dd");
                    }
                    string str3 = base.Request.QueryString["enddate"];
                    if ((!string.IsNullOrEmpty(str3) && DataValidator.IsDateTime(str3)))
                    {
                        DateTime time3 = DateTime.Parse(str3);
                        time3 = time3.AddDays(1.0);
                        string str4 = time3.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                        this.SqlCondition = this.SqlCondition + " AND Appointment_Date<'" + str4 + "'";
                        this.txtEndDate.Text = str3;
                        this.ltStatDateRange.Text = this.ltStatDateRange.Text + " ~ " + DateHelper.GetShortDateString(DateTime.Parse(str3), "MM.dd");
                    }
                    if ((!string.IsNullOrEmpty(str2) && str2.Equals(str3)) && DataValidator.IsDateTime(str2))
                    {
                        if (str2.Equals(DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)))
                        {
                            this.ltStatDateRange.Text = "今天";
                        }
                        else
                        {
                            this.ltStatDateRange.Text = DateHelper.GetShortDateString(DateTime.Parse(str2), "MM.dd");
                        }
                    }
                }
                this.RdCnt = this.srvAppointment.GetAppointmentStatDataList(this.SqlCondition, this.OrderBy).Rows.Count;
                this.PageCnt = 1;
                this.hfSQLCondition.Value = this.SqlCondition;
                this.hfRdCnt.Value = this.RdCnt.ToString();
                this.hfPageCnt.Value = this.PageCnt.ToString();
                this.hfPageSize.Value = this.PageSize.ToString();
                this.hfCustomArgs.Value = this.OrderBy;
            }
        }

        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                string queryString = Page.Request["customArgs"];
                if (!string.IsNullOrEmpty(queryString) && !Regex.IsMatch(queryString, @"^\s*\w+(\.\w+)?(\s+(ASC|DESC))?(\s*,\s*\w+(\.\w+)?(\s+(ASC|DESC))?)*\s*$", RegexOptions.IgnoreCase))
                {
                    queryString = "Appointment_Date ASC";
                }
                DataTable dt=srvAppointment.GetAppointmentStatDataList(this.SqlCondition, queryString);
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

        protected override Repeater RpMainData
        {
            get
            {
                return this.rpMain;
            }
        }
    }
}
