namespace PRINENOR.Modules.ObneVel.goods
{
    public partial class uc_chargeitem_book
    {
        protected global::System.Web.UI.WebControls.Repeater rpChargeItemCategory;
    }
}
