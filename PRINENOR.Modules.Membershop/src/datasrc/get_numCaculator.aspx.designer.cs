namespace PRINENOR.Modules.Membershop.datasrc
{
    public partial class get_numCaculator
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    }
}
