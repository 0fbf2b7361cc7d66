namespace PRINENOR.Modules.MembershopMobile.goods
{
    public partial class chargeitem_outbill_view
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Repeater rpMain;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;
    }
}
