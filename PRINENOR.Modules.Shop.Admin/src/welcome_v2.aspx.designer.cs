namespace PRINENOR.Modules.Shop.Admin
{
    public partial class welcome_v2
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
