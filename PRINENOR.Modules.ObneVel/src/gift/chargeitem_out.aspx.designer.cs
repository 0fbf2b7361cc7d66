namespace PRINENOR.Modules.ObneVel.gift {

	public partial class chargeitem_out {

		protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

		protected global::System.Web.UI.WebControls.Label lblBillNo;

		protected global::PRINENOR.Controls.TextBox txtOutClass;

		protected global::System.Web.UI.WebControls.HiddenField txtOutClass_hiddenValue;

		protected global::PRINENOR.Controls.TextBox txtSupplier;

		protected global::System.Web.UI.WebControls.HiddenField txtSupplier_hiddenValue;

		protected global::PRINENOR.Controls.TextBox txtRemark;

		protected global::PRINENOR.Controls.TextBox txtItemName;

		protected global::System.Web.UI.WebControls.HiddenField txtItemName_hiddenValue;

		protected global::System.Web.UI.WebControls.HiddenField hfUnit;

		protected global::PRINENOR.Controls.TextBox txtPrice;

		protected global::PRINENOR.Controls.TextBox txtQuantity;

		protected global::PRINENOR.Controls.TextBox txtAmount;

		protected global::System.Web.UI.WebControls.HiddenField hfKey;

		protected global::PRINENOR.Controls.Hint Hint1;

		protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;

		protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
	}
}
