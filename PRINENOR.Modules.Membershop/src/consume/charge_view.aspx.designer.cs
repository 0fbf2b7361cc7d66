namespace PRINENOR.Modules.Membershop.consume
{
    public partial class charge_view
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.HiddenField hfBizNo;

        protected global::System.Web.UI.WebControls.Label lblBizNo;

        protected global::System.Web.UI.WebControls.Label lblMemberName;

        protected global::System.Web.UI.WebControls.Label lblCardNo;

        protected global::System.Web.UI.WebControls.Label lblMobileNo;

        protected global::System.Web.UI.WebControls.Label lblMemberID;

        protected global::System.Web.UI.WebControls.Label lblMerchantName;

        protected global::System.Web.UI.WebControls.Label lblMerchantCode;

        protected global::System.Web.UI.WebControls.Label lblOperateDate;

        protected global::System.Web.UI.WebControls.Label lblOperatorName;

        protected global::System.Web.UI.WebControls.Label lblCosts;

        protected global::System.Web.UI.WebControls.Label lblDiscounts;

        protected global::System.Web.UI.WebControls.Label lblCharges;

        protected global::System.Web.UI.WebControls.Label lblPayTypeDesc;

        protected global::System.Web.UI.WebControls.Label lblRemark;
    }
}
