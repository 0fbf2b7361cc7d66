namespace PRINENOR.Modules.MyCenterMobile.giftshop
{
    public partial class settle_suc
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
