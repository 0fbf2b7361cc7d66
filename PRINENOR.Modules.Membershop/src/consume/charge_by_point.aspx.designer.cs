namespace PRINENOR.Modules.Membershop.consume
{
    public partial class charge_by_point
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::PRINENOR.Controls.TextBox txtItemName;
        protected global::System.Web.UI.WebControls.HiddenField txtItemName_hiddenValue;
        protected global::System.Web.UI.WebControls.HiddenField txtItemName_CustomParms;
        protected global::PRINENOR.Controls.TextBox txtWaiter;
        protected global::System.Web.UI.WebControls.HiddenField txtWaiter_hiddenValue;
        protected global::PRINENOR.Controls.TextBox txtRemark;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::System.Web.UI.WebControls.HiddenField hfVerifyPassword;
        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
        protected global::System.Web.UI.WebControls.CheckBox ckbNotify;
        protected global::PRINENOR.Controls.TextBox txtPassword;
    }
}
