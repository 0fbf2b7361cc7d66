namespace PRINENOR.Modules.Membershop.basic
{
    public partial class memberlevel_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::PRINENOR.Controls.TextBox txtLevelCode;

        protected global::PRINENOR.Controls.TextBox txtLevelName;

        protected global::System.Web.UI.WebControls.CheckBox ckbIsDefault;

        protected global::PRINENOR.Controls.TextBox txtLevelValue;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
