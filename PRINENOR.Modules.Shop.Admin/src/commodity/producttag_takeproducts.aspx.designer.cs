namespace PRINENOR.Modules.Shop.Admin.commodity
{
	public partial class producttag_takeproducts
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

		protected global::System.Web.UI.ScriptManager ScriptManager1;

		protected global::System.Web.UI.UpdatePanel UpdatePanel1;

		protected global::System.Web.UI.WebControls.DropDownList ddlCategories;

		protected global::System.Web.UI.WebControls.DropDownList ddlStatus;

		protected global::System.Web.UI.WebControls.TextBox txtKeyWords;

		protected global::System.Web.UI.WebControls.Button btnSearch;

		protected global::System.Web.UI.WebControls.Repeater rpMain;

		protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;

		protected global::System.Web.UI.WebControls.HiddenField hfTagID;
	}
}
