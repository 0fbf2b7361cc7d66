namespace PRINENOR.Modules.Membershop.consume
{
    public partial class charge_cx
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::PRINENOR.Controls.TextBox txtBizNo;
        protected global::System.Web.UI.WebControls.Label lblMemberName;
        protected global::System.Web.UI.WebControls.Label lblCardNo;
        protected global::System.Web.UI.WebControls.Label lblMobileNo;
        protected global::System.Web.UI.WebControls.Label lblMemberID;
        protected global::System.Web.UI.WebControls.Label lblMerchantName;
        protected global::System.Web.UI.WebControls.Label lblOperateDate;
        protected global::System.Web.UI.WebControls.Label lblOperatorName;
        protected global::System.Web.UI.WebControls.Label lblCosts;
        protected global::System.Web.UI.WebControls.Label lblDiscounts;
        protected global::System.Web.UI.WebControls.Label lblCharges;
        protected global::System.Web.UI.WebControls.Label lblPayTypeDesc;
        protected global::System.Web.UI.WebControls.Label lblRemark;
        protected global::System.Web.UI.WebControls.DropDownList ddlCXReason;
        protected global::System.Web.UI.WebControls.CheckBox ckbPrintBill;
        protected global::System.Web.UI.WebControls.CheckBox ckbNotify;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::System.Web.UI.WebControls.HiddenField hfMemberID;
        protected global::System.Web.UI.WebControls.HiddenField hfPayTypeCode;
        protected global::System.Web.UI.WebControls.HiddenField hfPayTypeName;
        protected global::System.Web.UI.WebControls.HiddenField hfVerifyPassword;
        protected global::System.Web.UI.WebControls.HiddenField hfOperatorCode;
        protected global::System.Web.UI.WebControls.HiddenField hfOperatorName;
        protected global::System.Web.UI.WebControls.HiddenField hfActType;
        protected global::System.Web.UI.WebControls.DropDownList ddlOperators;
        protected global::PRINENOR.Controls.TextBox txtOperatorPassword;
        protected global::PRINENOR.Controls.TextBox txtPassword;
        protected global::System.Web.UI.WebControls.Label lblRefundPayTypeName;
    }
}
