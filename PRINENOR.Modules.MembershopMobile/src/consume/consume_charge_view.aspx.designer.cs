namespace PRINENOR.Modules.MembershopMobile.consume
{
    public partial class consume_charge_view
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
