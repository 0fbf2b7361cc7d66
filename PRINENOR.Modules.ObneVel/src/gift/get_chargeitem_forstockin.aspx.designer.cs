namespace PRINENOR.Modules.ObneVel.gift
{
    public partial class get_chargeitem_forstockin
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
