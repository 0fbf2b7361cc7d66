namespace PRINENOR.Modules.Shop.Admin
{
	public partial class _Default
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm form1;

		protected global::System.Web.UI.WebControls.RadioButtonList RadioButtonList1;

		protected global::System.Web.UI.WebControls.RadioButtonList RadioButtonList2;
	}
}
