namespace PRINENOR.Modules.Membershop.consume
{
    public partial class get_member_pointcardlist
    {
        protected global::System.Web.UI.WebControls.Repeater rpMain;
        protected global::System.Web.UI.HtmlControls.HtmlTable tbNoRecord;
    }
}
