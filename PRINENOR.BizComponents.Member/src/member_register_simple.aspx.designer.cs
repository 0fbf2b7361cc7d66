namespace PRINENOR.BizComponents.Member
{
    public partial class member_register_simple
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::PRINENOR.Controls.TextBox txtCardNo;
        protected global::PRINENOR.Controls.TextBox txtMobileNo;
        protected global::PRINENOR.Controls.TextBox txtName;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::System.Web.UI.WebControls.HiddenField hfMustCreatePassword;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
        protected global::PRINENOR.Controls.TextBox txtPassword;
        protected global::PRINENOR.Controls.TextBox txtPasswordConfirm;
    }
}
