namespace PRINENOR.Modules.MembershopMobile.gift
{
    public partial class gift_in_trans
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
