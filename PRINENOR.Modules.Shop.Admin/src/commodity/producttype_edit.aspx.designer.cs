namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class producttype_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblFormTitle;
        protected global::PRINENOR.Controls.TextBox txtTypeName;
        protected global::System.Web.UI.WebControls.Repeater rpBrands;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
