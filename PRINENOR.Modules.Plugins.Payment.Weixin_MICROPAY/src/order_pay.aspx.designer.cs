namespace PRINENOR.Modules.Plugins.Payment.Weixin_MICROPAY
{
    public partial class order_pay
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::PRINENOR.Controls.TextBox txtTotalFee;

        protected global::PRINENOR.Controls.TextBox txtAuthCode;

        protected global::System.Web.UI.WebControls.HiddenField hfMemberID;

        protected global::System.Web.UI.WebControls.HiddenField hfBizType;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
