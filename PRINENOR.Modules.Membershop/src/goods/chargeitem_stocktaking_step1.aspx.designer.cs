namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_stocktaking_step1
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;
    }
}
