namespace PRINENOR.Modules.MyCenter.shop
{
    public partial class product_review
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblFormTitle;

        protected global::System.Web.UI.WebControls.Repeater rpProducts;

        protected global::System.Web.UI.WebControls.HiddenField hfProductID;

        protected global::System.Web.UI.WebControls.HiddenField hfOrderID;

        protected global::System.Web.UI.WebControls.HiddenField hfOrderItemID;

        protected global::System.Web.UI.WebControls.HiddenField hfSKUContent;

        protected global::System.Web.UI.WebControls.HiddenField hfProductImage;
    }
}
