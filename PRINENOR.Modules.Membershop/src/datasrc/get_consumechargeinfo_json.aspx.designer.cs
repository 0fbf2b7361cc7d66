namespace PRINENOR.Modules.Membershop.datasrc
{
    public partial class get_consumechargeinfo_json
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
