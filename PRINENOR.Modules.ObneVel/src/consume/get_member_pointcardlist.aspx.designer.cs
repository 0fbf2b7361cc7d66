namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class get_member_pointcardlist
    {
        protected global::System.Web.UI.WebControls.Repeater myRepeater;
        protected global::System.Web.UI.HtmlControls.HtmlTable tbNoRecord;
    }
}
