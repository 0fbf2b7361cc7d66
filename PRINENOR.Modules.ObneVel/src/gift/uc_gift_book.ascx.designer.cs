namespace PRINENOR.Modules.ObneVel.gift
{
    public partial class uc_gift_book
    {
        protected global::System.Web.UI.WebControls.Repeater rpGiftCategory;
    }
}
