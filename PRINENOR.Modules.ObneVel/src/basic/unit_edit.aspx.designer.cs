namespace PRINENOR.Modules.ObneVel.basic
{
    public partial class unit_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::PRINENOR.Controls.TextBox txtUnitName;

        protected global::PRINENOR.Controls.TextBox txtInputCode;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
