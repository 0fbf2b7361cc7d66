namespace PRINENOR.Modules.Membershop.leaderquery
{
    public partial class memberpointcard_remaining_detail_list
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;
    }
}
