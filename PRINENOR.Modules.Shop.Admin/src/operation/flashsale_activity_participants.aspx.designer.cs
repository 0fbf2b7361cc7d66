namespace PRINENOR.Modules.Shop.Admin.operation
{
    public partial class flashsale_activity_participants
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;
    }
}
