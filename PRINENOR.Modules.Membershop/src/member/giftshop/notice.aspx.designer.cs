namespace PRINENOR.Modules.Membershop.member.giftshop
{
    public partial class notice
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
