namespace PRINENOR.Modules.Membershop.voucher
{
    public partial class voucher_create_release
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::PRINENOR.Controls.TextBox txtVoucherName;

        protected global::PRINENOR.Controls.TextBox txtFaceValue;

        protected global::PRINENOR.Controls.TextBox txtLimitMaxUseTimesPerDay;

        protected global::PRINENOR.Controls.TextBox txtLimitMinConsumeAmountPerBill;

        protected global::PRINENOR.Controls.TextBox txtReleaseQuantity;

        protected global::System.Web.UI.WebControls.RadioButtonList rbnYxqOptions;

        protected global::PRINENOR.Controls.TextBox txtTakeEffectDate;

        protected global::PRINENOR.Controls.TextBox txtExpireDate;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
