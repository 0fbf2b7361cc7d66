namespace PRINENOR.Modules.ObneVel.gift
{
    public partial class gift_stock_importerrors
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Repeater myRepeater;
    }
}
