namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class shops
    {
        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
