namespace PRINENOR.Modules.Membershop.basic
{
    public partial class areas_refresh
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
