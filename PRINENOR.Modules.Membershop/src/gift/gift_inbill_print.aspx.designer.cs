namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_inbill_print
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
