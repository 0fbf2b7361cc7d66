namespace PRINENOR.Modules.ObneVel.gift
{
    public partial class gift_category_editlist
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Repeater myRepeater;
    }
}
