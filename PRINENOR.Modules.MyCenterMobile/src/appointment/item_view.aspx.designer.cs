namespace PRINENOR.Modules.MyCenterMobile.appointment
{
    public partial class item_view
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
