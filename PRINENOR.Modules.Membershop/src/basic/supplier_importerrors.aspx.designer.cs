namespace PRINENOR.Modules.Membershop.basic
{
    public partial class supplier_importerrors
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
