namespace PRINENOR.Modules.ObneVel.giftshop
{
    public partial class nav
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
