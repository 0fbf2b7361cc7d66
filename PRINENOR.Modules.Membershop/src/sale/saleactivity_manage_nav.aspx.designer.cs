namespace PRINENOR.Modules.Membershop.sale
{
    public partial class saleactivity_manage_nav
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
