namespace PRINENOR.Modules.Membershop.datasrc
{
    public partial class get_merchantinfo_json
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
