namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class producttag_editlist
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
