namespace PRINENOR.Modules.Membershop.sms
{
    public partial class sms_telbookcontact_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
        protected global::System.Web.UI.WebControls.Literal litEditResult;
        protected global::System.Web.UI.WebControls.DropDownList ddlCategory;
        protected global::PRINENOR.Controls.TextBox txtContactName;
        protected global::PRINENOR.Controls.TextBox txtInputCode;
        protected global::PRINENOR.Controls.TextBox txtMobileNo;
        protected global::PRINENOR.Controls.TextBox txtRemark;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
