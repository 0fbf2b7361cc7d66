namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class charge_v2
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.CheckBox ckbIsFreeCustomer;
        protected global::PRINENOR.Controls.TextBox txtItemName;
        protected global::System.Web.UI.WebControls.HiddenField txtItemName_hiddenValue;
        protected global::PRINENOR.Controls.TextBox txtWaiter;
        protected global::System.Web.UI.WebControls.HiddenField txtWaiter_hiddenValue;
        protected global::PRINENOR.Controls.TextBox txtTotalAmount;
        protected global::System.Web.UI.WebControls.HiddenField hfTotalAmount;
        protected global::System.Web.UI.WebControls.HiddenField hfStrategyCode;
        protected global::System.Web.UI.WebControls.HiddenField hfStrategyName;
        protected global::PRINENOR.Controls.TextBox txtDiscountAmount;
        protected global::PRINENOR.Controls.TextBox txtRealChargeAmount;
        protected global::PRINENOR.Controls.TextBox txtChargeAmount;
        protected global::System.Web.UI.WebControls.HiddenField hfChargeAmount;
        protected global::System.Web.UI.WebControls.DropDownList ddlPayTypes;
        protected global::System.Web.UI.WebControls.HiddenField hfPayAmount;
        protected global::System.Web.UI.WebControls.CheckBox ckbUseVoucher;
        protected global::PRINENOR.Controls.TextBox txtVoucherNo;
        protected global::System.Web.UI.WebControls.HiddenField hfVoucherNo;
        protected global::System.Web.UI.WebControls.HiddenField hfVoucherName;
        protected global::System.Web.UI.WebControls.HiddenField hfVoucherFaceValue;
        protected global::PRINENOR.Controls.TextBox txtDebtCustomerName;
        protected global::PRINENOR.Controls.TextBox txtDebtMobileNo;
        protected global::PRINENOR.Controls.TextBox txtRemark;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::System.Web.UI.WebControls.HiddenField hfPointXSEqualMoney;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
        protected global::PRINENOR.Controls.TextBox txtPrice2;
        protected global::PRINENOR.Controls.TextBox txtQuantity2;
        protected global::System.Web.UI.WebControls.CheckBox ckbChargeItemExcept;
        protected global::PRINENOR.Controls.TextBox txtSk;
        protected global::PRINENOR.Controls.TextBox txtZl;
        protected global::System.Web.UI.WebControls.CheckBox ckbPrintBill;
        protected global::System.Web.UI.WebControls.CheckBox ckbNotify;
        protected uc_chargeitem_book uc_chargeitem_book1;
        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
    }
}
