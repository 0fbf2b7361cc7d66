namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_stocktaking_printemptybill
    {
        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
