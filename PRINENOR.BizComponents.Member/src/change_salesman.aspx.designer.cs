namespace PRINENOR.BizComponents.Member
{
    public partial class member_change_salesman
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblOldSalesmanName;

        protected global::System.Web.UI.WebControls.HiddenField hfOldSalesmanCode;

        protected global::System.Web.UI.WebControls.TextBox txtSalesmanName;

        protected global::System.Web.UI.WebControls.HiddenField hfSalesmanCode;

        protected global::System.Web.UI.WebControls.HiddenField hfShopCode;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;
    }
}
