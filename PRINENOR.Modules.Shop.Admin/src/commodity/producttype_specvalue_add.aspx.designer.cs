namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class producttype_specvalue_add
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.HiddenField hfAttributeID;
    }
}
