namespace PRINENOR.Modules.ObneVel.MyCenterMobile.giftshop
{
    public partial class shoppingcart
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
