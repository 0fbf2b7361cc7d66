namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_category_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEditResult;

        protected global::System.Web.UI.WebControls.Literal litEditResult;

        protected global::PRINENOR.Controls.TextBox txtCategoryName;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
