namespace PRINENOR.Modules.MyCenter.usercontrols
{
    public partial class topx_appointment_logs
    {
        protected global::System.Web.UI.WebControls.Repeater rpMain;

        protected global::System.Web.UI.WebControls.Label lblHidden;
    }
}
