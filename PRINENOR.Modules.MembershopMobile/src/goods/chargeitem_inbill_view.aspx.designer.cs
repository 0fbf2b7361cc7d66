namespace PRINENOR.Modules.MembershopMobile.goods
{
    public partial class chargeitem_inbill_view
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.HiddenField hfKey;
    }
}
