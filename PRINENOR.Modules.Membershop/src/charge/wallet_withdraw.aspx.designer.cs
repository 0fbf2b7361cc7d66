namespace PRINENOR.Modules.Membershop.charge
{
    public partial class wallet_withdraw
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::PRINENOR.Controls.TextBox txtWithdrawAmount;
        protected global::System.Web.UI.WebControls.DropDownList ddlPayTypes;
        protected global::System.Web.UI.WebControls.RadioButtonList rblAccountType;
        protected global::PRINENOR.Controls.TextBox txtBankName;
        protected global::PRINENOR.Controls.TextBox txtAccountNo;
        protected global::PRINENOR.Controls.TextBox txtAccountName;
        protected global::PRINENOR.Controls.TextBox txtRemark;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::System.Web.UI.WebControls.HiddenField hfVerifyPassword;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected global::System.Web.UI.WebControls.CheckBox ckbNotify;
        protected global::PRINENOR.Controls.TextBox txtPassword;
    }
}
