namespace PRINENOR.Modules.ObneVel.MyCenter
{
    public partial class change_password
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
        protected global::System.Web.UI.WebControls.Literal litEditResult;
        protected global::PRINENOR.Controls.TextBox txtOldPassword;
        protected global::PRINENOR.Controls.TextBox txtNewPassword;
        protected global::PRINENOR.Controls.TextBox txtNewPasswordConfirm;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
