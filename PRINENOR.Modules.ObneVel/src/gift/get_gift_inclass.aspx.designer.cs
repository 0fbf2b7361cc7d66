namespace PRINENOR.Modules.ObneVel.gift
{
    public partial class get_gift_inclass
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
