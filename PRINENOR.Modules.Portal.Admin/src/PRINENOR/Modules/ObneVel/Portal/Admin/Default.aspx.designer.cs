namespace PRINENOR.Modules.ObneVel.Portal.Admin
{
    public partial class _Default
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
