namespace PRINENOR.Modules.MyCenter.shop
{
    public partial class order_refund_repost
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Repeater rpOrderItems;

        protected global::System.Web.UI.WebControls.RadioButtonList rblRefundType;

        protected global::PRINENOR.Controls.TextBox txtRefundReason;

        protected global::PRINENOR.Controls.TextBox txtExpectRefundAmount;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;
    }
}
