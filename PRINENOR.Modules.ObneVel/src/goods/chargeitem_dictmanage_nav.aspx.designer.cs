namespace PRINENOR.Modules.ObneVel.goods
{
    public partial class chargeitem_dictmanage_nav
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
