namespace PRINENOR.BizComponents.Member
{
    public partial class member_register
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::PRINENOR.Controls.TextBox txtCardNo;
        protected global::PRINENOR.Controls.TextBox txtMobileNo;
        protected global::PRINENOR.Controls.TextBox txtName;
        protected global::System.Web.UI.WebControls.DropDownList ddlSex;
        protected global::PRINENOR.Controls.TextBox txtBirthDate;
        protected global::PRINENOR.Controls.TextBox txtWeixinNo;
        protected global::PRINENOR.Controls.TextBox txtEmail;
        protected global::PRINENOR.Controls.TextBox txtLevel;
        protected global::System.Web.UI.WebControls.HiddenField txtLevel_hiddenValue;
        protected global::System.Web.UI.WebControls.TextBox txtIntroducerName;
        protected global::System.Web.UI.WebControls.HiddenField hfIntroducerID;
        protected global::System.Web.UI.WebControls.TextBox txtSalesmanName;
        protected global::System.Web.UI.WebControls.HiddenField hfSalesmanCode;
        protected global::PRINENOR.Controls.TextBox txtIDCardNo;
        protected global::PRINENOR.Controls.TextBox txtPhoto;
        protected global::PRINENOR.Controls.TextBox txtAddress;
        protected global::PRINENOR.Controls.TextBox txtRemark;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::System.Web.UI.WebControls.HiddenField hfMustCreatePassword;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
        protected global::PRINENOR.Controls.TextBox txtPassword;
        protected global::PRINENOR.Controls.TextBox txtPasswordConfirm;
    }
}
