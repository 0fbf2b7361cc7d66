namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_F2FTM
{
	public partial class order_refund
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

		protected global::PRINENOR.Controls.TextBox WIDrefund_amount;

		protected global::System.Web.UI.WebControls.HiddenField hfChargeID;

		protected global::System.Web.UI.WebControls.HiddenField hfBizType;

		protected global::System.Web.UI.WebControls.HiddenField hfPayonlineOrderNo;

		protected global::PRINENOR.Controls.Hint Hint1;

		protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
	}
}
