namespace PRINENOR.FX.Web.entry
{
	public partial class sessionkeep
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm form1;
	}
}
