namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_outbill_view
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divActBar;
    }
}
