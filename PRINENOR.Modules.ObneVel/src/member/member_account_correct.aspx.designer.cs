namespace PRINENOR.Modules.ObneVel.member
{
    public partial class member_account_correct
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
