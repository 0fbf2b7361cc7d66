namespace PRINENOR.Modules.MembershopMobile.shop
{
    public partial class orderrefund_view
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Repeater rpOrderItems;
        protected global::System.Web.UI.WebControls.Repeater rpOrderRefundImages;
        protected global::System.Web.UI.WebControls.Repeater rpOprLogs;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::System.Web.UI.WebControls.HiddenField hfSrcOrderPayTypeCode;
        protected global::System.Web.UI.WebControls.HiddenField hfPayTypeCode_Account;
        protected global::System.Web.UI.WebControls.DropDownList ddlReason;
        protected global::System.Web.UI.WebControls.RadioButtonList rblRefundPath;
        protected global::PRINENOR.Controls.TextBox txtRefundRemark;
    }
}
