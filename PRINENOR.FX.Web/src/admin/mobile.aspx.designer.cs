namespace PRINENOR.FX.Web.admin
{
    public partial class mobile
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Image imgQRCode;
    }
}
