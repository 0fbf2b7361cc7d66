namespace PRINENOR.Modules.MyCenter.personal
{
    public partial class addr_editlist
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Repeater rpMain;

        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;
    }
}
