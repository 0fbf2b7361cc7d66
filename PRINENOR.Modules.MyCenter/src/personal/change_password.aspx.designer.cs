namespace PRINENOR.Modules.MyCenter.personal
{
    public partial class change_password
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::PRINENOR.Controls.TextBox txtOldPassword;

        protected global::PRINENOR.Controls.TextBox txtNewPassword;

        protected global::PRINENOR.Controls.TextBox txtNewPasswordConfirm;

        protected global::System.Web.UI.WebControls.HiddenField hfMobileNo;

        protected global::PRINENOR.Controls.TextBox txtMobileVerificationCode;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
