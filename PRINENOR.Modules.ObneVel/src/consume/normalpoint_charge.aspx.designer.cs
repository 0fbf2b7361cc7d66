namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class normalpoint_charge
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::PRINENOR.Controls.TextBox txtItemName;

        protected global::System.Web.UI.WebControls.HiddenField txtItemName_hiddenValue;

        protected global::System.Web.UI.WebControls.HiddenField txtItemName_CustomParms;

        protected global::PRINENOR.Controls.TextBox txtWaiter;

        protected global::System.Web.UI.WebControls.HiddenField txtWaiter_hiddenValue;

        protected global::PRINENOR.Controls.TextBox txtRemark;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;

        protected global::System.Web.UI.WebControls.CheckBox ckbNotify;
    }
}
