namespace PRINENOR.Modules.ObneVel.gift {

	public partial class chargeitem_out_editlist {

		protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

		protected global::System.Web.UI.ScriptManager ScriptManager1;

		protected global::System.Web.UI.WebControls.LinkButton lbnExportToExcel;

		protected global::System.Web.UI.UpdatePanel UpdatePanel1;

		protected global::System.Web.UI.WebControls.DropDownList ddlOutClass;

		protected global::System.Web.UI.WebControls.DropDownList ddlSearchField;

		protected global::System.Web.UI.WebControls.TextBox txtKeyWords;

		protected global::System.Web.UI.WebControls.DropDownList ddlDateRule;

		protected global::PRINENOR.Controls.TextBox txtBeginDate;

		protected global::PRINENOR.Controls.TextBox txtEndDate;

		protected global::System.Web.UI.WebControls.Button btnSearch;

		protected global::System.Web.UI.WebControls.Repeater myRepeater;

		protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;
	}
}
