namespace PRINENOR.Modules.ObneVel.voucher
{
    public partial class voucher_allocate
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::PRINENOR.Controls.TextBox txtBeginNumber;

        protected global::PRINENOR.Controls.TextBox txtEndNumber;

        protected global::PRINENOR.Controls.TextBox txtShop;

        protected global::System.Web.UI.WebControls.HiddenField txtShop_hiddenValue;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;

        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
    }
}
