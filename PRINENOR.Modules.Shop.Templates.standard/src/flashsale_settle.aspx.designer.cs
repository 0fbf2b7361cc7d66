namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class flashsale_settle
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divNote;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMain;

        protected global::System.Web.UI.WebControls.Repeater rpAddr;

        protected global::PRINENOR.Controls.TextBox txtName;

        protected global::PRINENOR.Controls.TextBox txtMobileNo;

        protected global::PRINENOR.Controls.TextBox txtPhone;

        protected global::PRINENOR.Controls.TextBox txtAddress;

        protected global::System.Web.UI.WebControls.Repeater rpShippingWay;

        protected global::System.Web.UI.WebControls.Repeater rpPayment;

        protected global::System.Web.UI.WebControls.Repeater rpProducts;
    }
}
