namespace PRINENOR.BizComponents.Member
{
    public partial class member_reset_password
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::PRINENOR.Controls.TextBox txtNewPassword;
        protected global::PRINENOR.Controls.TextBox txtNewPasswordConfirm;
        protected global::System.Web.UI.WebControls.CheckBox ckbNotify;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
