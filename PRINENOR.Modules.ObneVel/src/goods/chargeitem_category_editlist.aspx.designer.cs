namespace PRINENOR.Modules.ObneVel.goods
{
    public partial class chargeitem_category_editlist
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Repeater myRepeater;
    }
}
