namespace PRINENOR.Modules.Membershop.member.smartdropdownlist_datasrc
{
    public partial class get_chargeitem_outclass
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
