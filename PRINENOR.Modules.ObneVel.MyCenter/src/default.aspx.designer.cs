namespace PRINENOR.Modules.ObneVel.MyCenter
{
    public partial class _default
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
