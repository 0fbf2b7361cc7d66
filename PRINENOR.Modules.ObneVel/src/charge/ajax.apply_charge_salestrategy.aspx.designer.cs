namespace PRINENOR.Modules.ObneVel.charge
{
    public partial class apply_charge_salestategy
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
