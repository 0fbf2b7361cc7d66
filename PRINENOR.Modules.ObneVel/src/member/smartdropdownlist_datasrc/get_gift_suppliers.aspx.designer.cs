namespace PRINENOR.Modules.ObneVel.member.smartdropdownlist_datasrc
{
    public partial class get_gift_suppliers
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
