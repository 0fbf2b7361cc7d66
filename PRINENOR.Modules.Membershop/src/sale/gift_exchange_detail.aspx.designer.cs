namespace PRINENOR.Modules.Membershop.sale
{
    public partial class gift_exchange_detail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
