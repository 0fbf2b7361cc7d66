namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_stocktakingbill_view
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblFormTitle;
        protected global::System.Web.UI.WebControls.Literal ltItemCount;
        protected global::System.Web.UI.WebControls.HiddenField hfStockBillID;
        protected global::System.Web.UI.WebControls.HiddenField hfStockBillNo;
    }
}
