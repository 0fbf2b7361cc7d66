namespace PRINENOR.Modules.ObneVel.voucher
{
    public partial class voucher_release
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::PRINENOR.Controls.TextBox txtReleaseQuantity;

        protected global::System.Web.UI.WebControls.RadioButtonList rbnYxqOptions;

        protected global::PRINENOR.Controls.TextBox txtTakeEffectDate;

        protected global::PRINENOR.Controls.TextBox txtExpireDate;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
