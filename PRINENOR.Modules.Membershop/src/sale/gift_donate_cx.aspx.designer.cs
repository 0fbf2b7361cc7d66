namespace PRINENOR.Modules.Membershop.sale
{
    public partial class gift_donate_cx
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::PRINENOR.Controls.TextBox txtBizNo;
        protected global::System.Web.UI.WebControls.Label lblMemberName;
        protected global::System.Web.UI.WebControls.Label lblCardNo;
        protected global::System.Web.UI.WebControls.Label lblMobileNo;
        protected global::System.Web.UI.WebControls.Label lblMemberID;
        protected global::System.Web.UI.WebControls.Label lblOperateDate;
        protected global::System.Web.UI.WebControls.Label lblOperatorName;
        protected global::System.Web.UI.WebControls.Label lblRemark;
        protected global::System.Web.UI.WebControls.DropDownList ddlCXReason;
        protected global::System.Web.UI.WebControls.CheckBox ckbNotify;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::System.Web.UI.WebControls.HiddenField hfMemberID;
        protected global::System.Web.UI.WebControls.HiddenField hfOperatorCode;
        protected global::System.Web.UI.WebControls.HiddenField hfOperatorName;
        protected global::System.Web.UI.WebControls.HiddenField hfActType;
        protected global::System.Web.UI.WebControls.DropDownList ddlOperators;
        protected global::PRINENOR.Controls.TextBox txtOperatorPassword;
    }
}
