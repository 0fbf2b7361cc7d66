namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class get_chargeitem_discount
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
