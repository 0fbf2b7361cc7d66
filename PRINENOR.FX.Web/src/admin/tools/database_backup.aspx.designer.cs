namespace PRINENOR.FX.Web.admin.tools
{
    public partial class database_backup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
