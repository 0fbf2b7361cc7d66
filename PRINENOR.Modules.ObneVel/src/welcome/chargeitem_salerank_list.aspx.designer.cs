namespace PRINENOR.Modules.ObneVel.welcome
{
    public partial class chargeitem_salerank_list
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl toolBar;

        protected global::System.Web.UI.WebControls.LinkButton lbnExportToExcel;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl searchBar;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.DropDownList ddlCategory;

        protected global::System.Web.UI.WebControls.DropDownList ddlDateRule;

        protected global::PRINENOR.Controls.TextBox txtBeginDate;

        protected global::PRINENOR.Controls.TextBox txtEndDate;

        protected global::System.Web.UI.WebControls.DropDownList ddlOrderBy;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.HiddenField hfBeginDate;

        protected global::System.Web.UI.WebControls.HiddenField hfEndDate;

        protected global::System.Web.UI.WebControls.Repeater myRepeater;
    }
}
