namespace PRINENOR.Modules.ObneVel.giftshop
{
    public partial class order_view
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::System.Web.UI.WebControls.Repeater myRepeater;

        protected global::System.Web.UI.WebControls.Repeater rpPayLogs;

        protected global::System.Web.UI.WebControls.Repeater rpOprLogs;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::System.Web.UI.WebControls.DropDownList ddlExpressCompany;

        protected global::PRINENOR.Controls.TextBox txtTrackingNo;

        protected global::System.Web.UI.WebControls.DropDownList ddlReason;

        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
    }
}
