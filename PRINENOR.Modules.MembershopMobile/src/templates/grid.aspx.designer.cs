namespace PRINENOR.Modules.MembershopMobile.templates
{
    public partial class grid
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
