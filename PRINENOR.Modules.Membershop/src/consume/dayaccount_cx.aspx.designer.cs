namespace PRINENOR.Modules.Membershop.consume
{
    public partial class dayaccount_cx
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::PRINENOR.Controls.TextBox txtBizNo;
        protected global::System.Web.UI.WebControls.Label lblSettleAccountDateTime;
        protected global::System.Web.UI.WebControls.Label lblOperatorName;
        protected global::System.Web.UI.WebControls.Label lblChargeAmount;
        protected global::System.Web.UI.WebControls.Label lblRefundAmount;
        protected global::System.Web.UI.WebControls.Label lblDiscountAmount;
        protected global::System.Web.UI.WebControls.Label lblTxAmount;
        protected global::System.Web.UI.WebControls.Label lblYjAmount;
        protected global::System.Web.UI.WebControls.DropDownList ddlCXReason;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
    }
}
