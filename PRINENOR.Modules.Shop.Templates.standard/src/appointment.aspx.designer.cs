namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class appointment
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::PRINENOR.Controls.TextBox txtAppointmentDate;

        protected global::PRINENOR.Controls.TextBox txtMobileNo;

        protected global::PRINENOR.Controls.TextBox txtCustomerRemark;

        protected global::System.Web.UI.WebControls.TextBox txtMobileVerificationCode;

        protected global::System.Web.UI.WebControls.HiddenField hfShopCode;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
