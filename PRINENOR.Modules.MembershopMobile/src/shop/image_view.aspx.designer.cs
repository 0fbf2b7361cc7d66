namespace PRINENOR.Modules.MembershopMobile.shop
{
    public partial class orderrefund_image_view
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Repeater rpOrderRefundImages;
    }
}
