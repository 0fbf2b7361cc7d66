namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class product_review_editlist
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchField;
        protected global::System.Web.UI.WebControls.TextBox txtKeyWords;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;
    }
}
