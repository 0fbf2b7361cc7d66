namespace PRINENOR.BizComponents.Member
{
    public partial class member_relationship
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
