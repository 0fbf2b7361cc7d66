namespace PRINENOR.Modules.ObneVel.welcome
{
    public partial class topx_annoucement_list
    {
        protected global::System.Web.UI.WebControls.Repeater myRepeater;
    }
}
