namespace PRINENOR.Modules.MyCenterMobile.personal
{
    public partial class membercard
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Image imgQRCode;
    }
}
