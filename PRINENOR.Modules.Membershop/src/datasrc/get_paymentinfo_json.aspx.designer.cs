namespace PRINENOR.Modules.Membershop.datasrc
{
    public partial class get_paymentinfo_json
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
