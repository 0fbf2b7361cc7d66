namespace PRINENOR.Modules.ObneVel.MyCenterMobile.mainbiz
{
    public partial class config
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
