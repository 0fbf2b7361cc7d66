namespace PRINENOR.Modules.MyCenterMobile.account
{
    public partial class wallet_charge
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::PRINENOR.Controls.TextBox txtChargeAmount;

        protected global::System.Web.UI.WebControls.RadioButtonList rblPayments;

        protected global::System.Web.UI.WebControls.Button btnNext;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;

        protected global::System.Web.UI.WebControls.Label lblErrorInfo;
    }
}
