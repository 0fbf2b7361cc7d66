namespace PRINENOR.Modules.ObneVel.MyCenterMobile.activity
{
    public partial class announcement_view
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
