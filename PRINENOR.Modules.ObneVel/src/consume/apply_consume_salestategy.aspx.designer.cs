namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class apply_consume_salestategy
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
