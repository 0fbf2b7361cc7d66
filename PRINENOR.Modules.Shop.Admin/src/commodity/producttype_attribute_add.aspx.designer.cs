namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class producttype_attribute_add
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::PRINENOR.Controls.TextBox txtAttributeName;

        protected global::System.Web.UI.WebControls.RadioButtonList rblAttributeValueType;

        protected global::PRINENOR.Controls.TextBox txtValues;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::System.Web.UI.WebControls.HiddenField hfProductTypeID;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
