namespace PRINENOR.Modules.Membershop.member.smartdropdownlist_datasrc
{
    public partial class get_memberlevels
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
