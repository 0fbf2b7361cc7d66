namespace PRINENOR.FX.Web.entry
{
	public partial class Login_Redirect
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
	}
}
