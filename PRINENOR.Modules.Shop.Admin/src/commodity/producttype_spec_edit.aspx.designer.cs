namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class producttype_spec_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.TextBox txtAttributeName;

        protected global::System.Web.UI.WebControls.HiddenField hfProductTypeID;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;
    }
}
