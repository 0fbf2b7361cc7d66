namespace PRINENOR.Modules.Membershop.basic
{
    public partial class system_maintenance_config
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.RadioButtonList rblSystemRunMode;

        protected global::PRINENOR.Controls.TextBox txtSystemMaintenancePwd;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
