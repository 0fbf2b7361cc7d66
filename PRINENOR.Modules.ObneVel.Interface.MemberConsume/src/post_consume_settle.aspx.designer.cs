namespace PRINENOR.Modules.ObneVel.Interface.MemberConsume
{
    public partial class post_consume_settle
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
