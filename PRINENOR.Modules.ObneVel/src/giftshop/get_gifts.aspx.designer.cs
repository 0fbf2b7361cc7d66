namespace PRINENOR.Modules.ObneVel.giftshop
{
    public partial class get_gifts
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
