namespace PRINENOR.Modules.ObneVel.member
{
    public partial class member_importerrors
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Repeater myRepeater;
    }
}
