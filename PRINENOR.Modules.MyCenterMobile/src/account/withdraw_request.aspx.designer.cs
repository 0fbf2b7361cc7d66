namespace PRINENOR.Modules.MyCenterMobile.account
{
    public partial class withdraw_request
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblAccountBalance;

        protected global::PRINENOR.Controls.TextBox txtWithdrawAmount;

        protected global::System.Web.UI.WebControls.RadioButtonList rblAccountType;

        protected global::PRINENOR.Controls.TextBox txtBankName;

        protected global::PRINENOR.Controls.TextBox txtAccountNo;

        protected global::PRINENOR.Controls.TextBox txtAccountName;

        protected global::System.Web.UI.WebControls.HiddenField hfMobileNo;

        protected global::PRINENOR.Controls.TextBox txtMobileVerificationCode;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
