namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class teacher_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::System.Web.UI.WebControls.DropDownList ddlCategories;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;

        protected global::PRINENOR.Controls.TextBox txtTeacherName;

        protected global::System.Web.UI.WebControls.DropDownList ddlSex;

        protected global::PRINENOR.Controls.TextBox txtTeacherAge;

        protected global::PRINENOR.Controls.TextBox txtBeGoodAt;

        protected global::PRINENOR.Controls.TextBox txtTeacherPhoto;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
