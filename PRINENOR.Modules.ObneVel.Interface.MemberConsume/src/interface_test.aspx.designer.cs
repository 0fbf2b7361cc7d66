namespace PRINENOR.Modules.ObneVel.Interface.MemberConsume
{
    public partial class interface_test
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
