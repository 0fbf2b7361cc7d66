namespace PRINENOR.Modules.Shop.Admin.query
{
    public partial class ordercount_stat_bymonth
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::PRINENOR.Modules.Shop.admin.query.orderstat_nav orderstat_nav1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.DropDownList ddlDateRule;

        protected global::PRINENOR.Controls.TextBox txtBeginDate;

        protected global::PRINENOR.Controls.TextBox txtEndDate;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.Repeater rpMain;

        protected global::System.Web.UI.WebControls.Label lblHidden;
    }
}
