namespace PRINENOR.Modules.Shop.Templates.standard
{
	public partial class shoppingcart
	{
		protected global::System.Web.UI.WebControls.Repeater rpMain;
	}
}
