namespace PRINENOR.BizComponents.Member
{
    public partial class member_detail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
