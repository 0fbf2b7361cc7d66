namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class settle_suc
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Panel pnlPay;

        protected global::System.Web.UI.WebControls.Button btnPay;
    }
}
