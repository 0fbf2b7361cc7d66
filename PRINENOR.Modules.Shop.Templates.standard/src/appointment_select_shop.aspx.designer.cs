namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class appointment_select_shop
    {
        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
