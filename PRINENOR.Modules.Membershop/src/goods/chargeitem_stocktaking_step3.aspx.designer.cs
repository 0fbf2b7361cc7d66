namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_stocktaking_step3
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::System.Web.UI.WebControls.Literal ltItemCount;

        protected global::System.Web.UI.WebControls.HiddenField hfStockBillID;

        protected global::System.Web.UI.WebControls.HiddenField hfStockBillNo;
    }
}
