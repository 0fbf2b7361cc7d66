namespace PRINENOR.Modules.MyCenterMobile.mainbiz
{
    public partial class _default
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
