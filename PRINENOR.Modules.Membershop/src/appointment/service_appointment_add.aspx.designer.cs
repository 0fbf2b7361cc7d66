namespace PRINENOR.Modules.Membershop.appointment
{
    public partial class service_appointment_add
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::PRINENOR.Controls.TextBox txtItemName;

        protected global::System.Web.UI.WebControls.HiddenField txtItemName_hiddenValue;

        protected global::PRINENOR.Controls.TextBox txtAppointmentDate;

        protected global::PRINENOR.Controls.TextBox txtRemark;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;

        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
    }
}
