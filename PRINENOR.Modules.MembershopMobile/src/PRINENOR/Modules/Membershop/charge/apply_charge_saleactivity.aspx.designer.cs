namespace PRINENOR.Modules.Membershop.charge
{
    public partial class apply_charge_saleactivity
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
