namespace PRINENOR.Modules.ObneVel.charge
{
    public partial class member_charge
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::PRINENOR.Controls.TextBox txtPayAmount;
        protected global::System.Web.UI.WebControls.HiddenField hfStrategyCode;
        protected global::System.Web.UI.WebControls.HiddenField hfStrategyName;
        protected global::PRINENOR.Controls.TextBox txtDonateAmount;
        protected global::PRINENOR.Controls.TextBox txtChargeAmount;
        protected global::System.Web.UI.WebControls.DropDownList ddlPayTypes;
        protected global::PRINENOR.Controls.TextBox txtRemark;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
        protected global::System.Web.UI.WebControls.CheckBox ckbPrintBill;
        protected global::System.Web.UI.WebControls.CheckBox ckbNotify;
    }
}
