namespace PRINENOR.Modules.Membershop.consume
{
    public partial class charge_by_simple
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.CheckBox ckbIsFreeCustomer;

        protected global::PRINENOR.Controls.TextBox txtMerchant;

        protected global::System.Web.UI.WebControls.HiddenField txtMerchant_hiddenValue;

        protected global::PRINENOR.Controls.TextBox txtTotalAmount;

        protected global::System.Web.UI.WebControls.HiddenField hfStrategyCode;

        protected global::System.Web.UI.WebControls.HiddenField hfStrategyName;

        protected global::PRINENOR.Controls.TextBox txtDiscountAmount;

        protected global::PRINENOR.Controls.TextBox txtChargeAmount;

        protected global::System.Web.UI.WebControls.DropDownList ddlPayTypes;

        protected global::PRINENOR.Controls.TextBox txtRemark;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::System.Web.UI.WebControls.HiddenField hfPointXSEqualMoney;

        protected global::System.Web.UI.WebControls.HiddenField hfDefaultPayTypeCodeForMember;

        protected global::System.Web.UI.WebControls.HiddenField hfDefaultPayTypeCodeForFreeCustomer;

        protected global::System.Web.UI.WebControls.HiddenField hfVerifyPassword;

        protected global::System.Web.UI.WebControls.HiddenField hfSystemApplyMode;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;

        protected global::System.Web.UI.WebControls.CheckBox ckbNotify;

        protected global::PRINENOR.Controls.TextBox txtPassword;
    }
}
