namespace PRINENOR.Modules.ObneVel.MyCenter.giftshop
{
    public partial class shoppingcart
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;
    }
}
