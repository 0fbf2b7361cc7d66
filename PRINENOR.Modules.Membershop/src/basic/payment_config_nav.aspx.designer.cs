namespace PRINENOR.Modules.Membershop.basic
{
    public partial class payment_config_nav
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
