namespace PRINENOR.Modules.Membershop.consume
{
    public partial class apply_consume_saleactivity
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
