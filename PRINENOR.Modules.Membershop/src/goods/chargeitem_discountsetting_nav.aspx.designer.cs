namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_discountsetting_nav
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
