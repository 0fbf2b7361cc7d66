namespace PRINENOR.Modules.Membershop.basic
{
    public partial class merchantcategory_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.DropDownList ddlCategories;

        protected global::PRINENOR.Controls.TextBox txtCategoryCode;

        protected global::PRINENOR.Controls.TextBox txtCategoryName;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
