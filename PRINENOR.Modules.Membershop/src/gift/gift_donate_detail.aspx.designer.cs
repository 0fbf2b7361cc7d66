namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_donate_detail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
