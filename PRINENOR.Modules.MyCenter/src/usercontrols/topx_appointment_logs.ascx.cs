/*
 * Shows the member's most recent service appointments from the last three months, using the first
 * page of TopNumber rows sorted by OrderBy. An empty result is replaced with an inline "no
 * appointments in the last 3 months" message.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.FX.Core.Config;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.Modules.Membershop.Core.Business.Appointment;
using System.Globalization;

namespace PRINENOR.Modules.MyCenter.usercontrols
{
    public partial class topx_appointment_logs : System.Web.UI.UserControl
    {
        private int _TopNumber = 10;
        public int TopNumber
        {
            get { return this._TopNumber; }
            set { this._TopNumber = value; }
        }

        private string _MemberID = "";
        public string MemberID
        {
            get { return this._MemberID; }
            set { this._MemberID = value; }
        }

        private string _OrderBy = "RID DESC";
        public string OrderBy
        {
            get { return this._OrderBy; }
            set { this._OrderBy = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The cutoff is strict: an order dated exactly three months ago is excluded. AddMonths
            // clamps the day, so on the 31st, a target month of 30 days yields the 30th.
            string sqlCondition = "MemberID='" + this.MemberID + "' AND Order_Date>'" + DateTime.Today.AddMonths(-3).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "'";
            ServiceAppointment svAppBiz = new ServiceAppointment();
            // Page 1 with TopNumber as the page size, which defaults to 10, returns the newest
            // rows under the default "RID DESC".
            DataTable dtbResult = svAppBiz.GetDataList(1, this.TopNumber, sqlCondition, OrderBy);

            rpMain.DataSource = dtbResult;
            rpMain.DataBind();

            if (dtbResult == null || dtbResult.Rows.Count == 0)
            {
                lblHidden.Text = "<div style='line-height:100px;text-align:center;'>近3个月内无预约记录。</div>";
            }

        }
    }
}
