namespace PRINENOR.Modules.ObneVel.mycenter.memberinfo
{
    public partial class member_chargebookitem_list
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Repeater myRepeater;
    }
}
