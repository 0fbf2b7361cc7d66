namespace PRINENOR.Modules.MembershopMobile.pointcard
{
    public partial class charge_by_free_suc
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
