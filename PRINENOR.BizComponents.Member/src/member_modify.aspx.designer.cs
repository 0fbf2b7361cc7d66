namespace PRINENOR.BizComponents.Member
{
	public partial class member_modify
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

		protected global::PRINENOR.Controls.TextBox txtName;

		protected global::System.Web.UI.WebControls.DropDownList ddlSex;

		protected global::PRINENOR.Controls.TextBox txtBirthDate;

		protected global::PRINENOR.Controls.TextBox txtMobileNo;

		protected global::PRINENOR.Controls.TextBox txtWeixinNo;

		protected global::PRINENOR.Controls.TextBox txtEmail;

		protected global::PRINENOR.Controls.TextBox txtIDCardNo;

		protected global::PRINENOR.Controls.TextBox txtPhoto;

		protected global::PRINENOR.Controls.TextBox txtAddress;

		protected global::PRINENOR.Controls.TextBox txtRemark;

		protected global::System.Web.UI.WebControls.HiddenField hfKey;

		protected global::PRINENOR.Controls.Hint Hint1;

		protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;

		protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
	}
}
