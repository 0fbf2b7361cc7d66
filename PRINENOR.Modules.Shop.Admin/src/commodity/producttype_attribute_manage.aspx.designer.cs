namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class producttype_attribute_manage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
        protected global::System.Web.UI.WebControls.HiddenField hfProductTypeID;
    }
}
