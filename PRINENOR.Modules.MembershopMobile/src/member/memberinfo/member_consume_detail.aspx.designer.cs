namespace PRINENOR.Modules.MembershopMobile.member.memberinfo
{
    public partial class member_consume_detail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
