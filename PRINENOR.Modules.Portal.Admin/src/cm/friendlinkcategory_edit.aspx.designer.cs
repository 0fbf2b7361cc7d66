namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class friendlinkcategory_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::PRINENOR.Controls.TextBox txtCategoryName;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
