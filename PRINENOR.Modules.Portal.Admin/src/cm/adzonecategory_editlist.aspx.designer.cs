namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class adzonecategory_editlist
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
