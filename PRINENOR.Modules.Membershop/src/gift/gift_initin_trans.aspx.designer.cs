namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_initin_trans
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;
    }
}
