namespace PRINENOR.Modules.Membershop.basic
{
    public partial class duty_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::PRINENOR.Controls.TextBox txtDutyName;

        protected global::PRINENOR.Controls.TextBox txtInputCode;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
