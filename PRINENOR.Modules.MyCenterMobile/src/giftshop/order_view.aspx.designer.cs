namespace PRINENOR.Modules.MyCenterMobile.giftshop
{
    public partial class order_view
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Repeater rpOrderItems;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::System.Web.UI.WebControls.DropDownList ddlReason;
    }
}
