namespace PRINENOR.Modules.ObneVel.member.memberinfo
{
    public partial class member_consume_nav
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
