namespace PRINENOR.Modules.ObneVel.sale
{
    public partial class salestrategy_manage_nav
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
