namespace PRINENOR.Modules.Membershop.basic
{
    public partial class chargeitem_subcategory_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblParentCategory;

        protected global::PRINENOR.Controls.TextBox txtCategoryName;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::System.Web.UI.WebControls.HiddenField hfParentCode;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
