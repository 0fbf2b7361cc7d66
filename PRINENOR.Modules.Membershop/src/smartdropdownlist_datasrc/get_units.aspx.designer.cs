namespace PRINENOR.Modules.Membershop.smartdropdownlist_datasrc
{
    public partial class get_units
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
