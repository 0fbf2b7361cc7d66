namespace PRINENOR.Modules.MyCenterMobile.personal
{
    public partial class change_mobileno
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::PRINENOR.Controls.TextBox txtNewMobileNo;

        protected global::PRINENOR.Controls.TextBox txtMobileVerificationCode;

        protected global::PRINENOR.Controls.TextBox txtPassword;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
