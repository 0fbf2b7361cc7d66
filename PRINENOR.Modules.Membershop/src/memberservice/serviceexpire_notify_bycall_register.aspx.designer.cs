namespace PRINENOR.Modules.Membershop.memberservice
{
    public partial class serviceexpire_notify_bycall_register
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::PRINENOR.Controls.TextBox txtOperator;

        protected global::System.Web.UI.WebControls.HiddenField txtOperator_hiddenValue;

        protected global::System.Web.UI.WebControls.RadioButtonList rblRenewIntention;

        protected global::PRINENOR.Controls.TextBox txtRemark;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;

        protected global::System.Web.UI.WebControls.Repeater rpNotfyLogs;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
    }
}
