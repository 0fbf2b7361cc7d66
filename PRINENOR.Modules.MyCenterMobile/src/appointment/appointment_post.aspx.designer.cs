namespace PRINENOR.Modules.MyCenterMobile.appointment
{
    public partial class appointment_post
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form2;
        protected global::System.Web.UI.WebControls.DropDownList ddlShops;
        protected global::PRINENOR.Controls.TextBox txtAppointmentDate;
        protected global::PRINENOR.Controls.TextBox txtMobileNo;
        protected global::PRINENOR.Controls.TextBox txtCustomerRemark;
        protected global::System.Web.UI.WebControls.HiddenField hfItemID;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
