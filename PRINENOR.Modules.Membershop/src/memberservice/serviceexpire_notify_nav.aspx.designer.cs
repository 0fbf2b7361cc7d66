namespace PRINENOR.Modules.Membershop.memberservice
{
    public partial class serviceexpire_notify_nav
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
