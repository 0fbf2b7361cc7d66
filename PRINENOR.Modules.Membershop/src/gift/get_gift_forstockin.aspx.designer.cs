namespace PRINENOR.Modules.Membershop.gift
{
    public partial class get_gift_forstockin
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
