namespace PRINENOR.Modules.ObneVel.gift
{
    public partial class gift_dictmanage_nav
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
