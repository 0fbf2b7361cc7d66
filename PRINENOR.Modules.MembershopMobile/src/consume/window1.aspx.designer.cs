namespace PRINENOR.Modules.MembershopMobile.consume
{
    public partial class window1
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::PRINENOR.Controls.TextBox txtPrice2;
        protected global::PRINENOR.Controls.TextBox txtQuantity2;
    }
}
