namespace PRINENOR.Modules.MyCenterMobile.giftshop
{
    public partial class gift_view
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
