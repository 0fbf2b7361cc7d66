namespace PRINENOR.Modules.Membershop.leaderquery
{
    public partial class member_commission_monthreport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.LinkButton lbnExportToExcel;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.DropDownList ddlMonthStr;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
