namespace PRINENOR.Modules.MyCenter
{
    public partial class _default
    {
        protected global::PRINENOR.Modules.MyCenter.usercontrols.topx_announcements topx_announcements1;

        protected global::PRINENOR.Modules.MyCenter.usercontrols.topx_consume_logs topx_consume_logs1;

        protected global::PRINENOR.Modules.MyCenter.usercontrols.topx_appointment_logs topx_appointment_logs1;
    }
}
