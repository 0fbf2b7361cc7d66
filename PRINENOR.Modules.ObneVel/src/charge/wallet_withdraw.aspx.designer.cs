namespace PRINENOR.Modules.ObneVel.charge
{
    public partial class wallet_withdraw
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::PRINENOR.Controls.TextBox txtWithdrawAmount;
        protected global::System.Web.UI.WebControls.DropDownList ddlPayTypes;
        protected global::PRINENOR.Controls.TextBox txtRemark;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
        protected global::System.Web.UI.WebControls.CheckBox ckbNotify;
    }
}
