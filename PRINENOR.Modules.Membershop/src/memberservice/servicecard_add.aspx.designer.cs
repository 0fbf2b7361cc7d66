namespace PRINENOR.Modules.Membershop.memberservice
{
    public partial class servicecard_add
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblFormTitle;
        protected global::System.Web.UI.WebControls.RadioButtonList rbnAddType;
        protected global::PRINENOR.Controls.TextBox txtBizNo;
        protected global::PRINENOR.Controls.TextBox txtItemName;
        protected global::System.Web.UI.WebControls.HiddenField txtItemName_hiddenValue;
        protected global::PRINENOR.Controls.TextBox txtItemCharges;
        protected global::PRINENOR.Controls.TextBox txtUID;
        protected global::PRINENOR.Controls.TextBox txtBeginDate;
        protected global::PRINENOR.Controls.TextBox txtEndDate;
        protected global::PRINENOR.Controls.TextBox txtServiceDesc;
        protected global::PRINENOR.Controls.TextBox txtRemark;
        protected global::System.Web.UI.WebControls.RadioButtonList rblRenewIntention;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
    }
}
