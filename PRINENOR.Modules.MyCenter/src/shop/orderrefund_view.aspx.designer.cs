namespace PRINENOR.Modules.MyCenter.shop
{
    public partial class orderrefund_view
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Repeater rpOrderItems;

        protected global::System.Web.UI.WebControls.Repeater rpOrderRefundImages;

        protected global::System.Web.UI.WebControls.Repeater rpOprLogs;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::System.Web.UI.WebControls.DropDownList ddlExpressCompany;

        protected global::PRINENOR.Controls.TextBox txtTrackingNo;
    }
}
