namespace PRINENOR.FX.Web.admin.tools
{
    public partial class qrcode_creator
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.TextBox TextBox1;

        protected global::System.Web.UI.WebControls.Button Button1;

        protected global::System.Web.UI.WebControls.Image Image1;
    }
}
