namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class producttype_specvalue_editlist
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Repeater rpMain;

        protected global::System.Web.UI.WebControls.HiddenField hfAttributeID;
    }
}
