namespace PRINENOR.Modules.Plugins.Payment.Weixin_
{
    public partial class order_refund
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::PRINENOR.Controls.TextBox txtRefundFee;

        protected global::System.Web.UI.WebControls.HiddenField hfTotalFee;

        protected global::System.Web.UI.WebControls.HiddenField hfChargeID;

        protected global::System.Web.UI.WebControls.HiddenField hfBizType;

        protected global::System.Web.UI.WebControls.HiddenField hfPayonlineOrderNo;

        protected global::System.Web.UI.WebControls.HiddenField hfPaymentPlatTradeNo;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
