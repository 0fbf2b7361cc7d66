namespace PRINENOR.Modules.MembershopMobile.shop
{
    public partial class order_view
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Repeater rpOrderItems;
        protected global::System.Web.UI.WebControls.Repeater rpPayLogs;
        protected global::System.Web.UI.WebControls.Repeater rpOprLogs;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::System.Web.UI.WebControls.DropDownList ddlExpressCompany;
        protected global::PRINENOR.Controls.TextBox txtTrackingNo;
        protected global::System.Web.UI.WebControls.DropDownList ddlExpressCompany2;
        protected global::PRINENOR.Controls.TextBox txtTrackingNo2;
        protected global::System.Web.UI.WebControls.DropDownList ddlReason;
    }
}
