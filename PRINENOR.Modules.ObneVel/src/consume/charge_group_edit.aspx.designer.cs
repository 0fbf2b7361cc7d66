namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class charge_group_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::PRINENOR.Controls.TextBox txtGroupName;

        protected global::PRINENOR.Controls.TextBox txtItemName;

        protected global::System.Web.UI.WebControls.HiddenField txtItemName_hiddenValue;

        protected global::System.Web.UI.WebControls.HiddenField txtItemName_CustomParms;

        protected global::PRINENOR.Controls.TextBox txtRemark;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnUpdate;

        protected global::System.Web.UI.WebControls.Label lblNote;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;

        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
    }
}
