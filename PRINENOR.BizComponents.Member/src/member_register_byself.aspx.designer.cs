namespace PRINENOR.BizComponents.Member
{
    public partial class member_register_byself
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Image imgQRCode;
    }
}
