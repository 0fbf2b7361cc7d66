namespace PRINENOR.Modules.ObneVel.mycenter.memberinfo
{
    public partial class member_bedonated_nav
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
