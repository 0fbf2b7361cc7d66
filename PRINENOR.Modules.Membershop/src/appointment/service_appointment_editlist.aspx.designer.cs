namespace PRINENOR.Modules.Membershop.appointment
{
    public partial class service_appointment_editlist
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.LinkButton lbnExportToExcel;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;

        protected global::System.Web.UI.WebControls.DropDownList ddlSearchField;

        protected global::System.Web.UI.WebControls.TextBox txtKeyWords;

        protected global::System.Web.UI.WebControls.DropDownList ddlAppointmentDateRule;

        protected global::PRINENOR.Controls.TextBox txtAppointmentDateBegin;

        protected global::PRINENOR.Controls.TextBox txtAppointmentDateEnd;

        protected global::System.Web.UI.WebControls.DropDownList ddlDateRule;

        protected global::PRINENOR.Controls.TextBox txtBeginDate;

        protected global::PRINENOR.Controls.TextBox txtEndDate;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.Repeater rpMain;

        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;

        protected global::PRINENOR.Controls.TextBox txtAppointmentDate;

        protected global::System.Web.UI.WebControls.DropDownList ddlCXReason;
    }
}
