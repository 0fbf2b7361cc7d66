namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_stocktaking_step1
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;
    }
}
