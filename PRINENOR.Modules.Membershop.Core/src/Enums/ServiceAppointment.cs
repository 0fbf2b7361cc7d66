namespace PRINENOR.Modules.Membershop.Core.Enums
{
    public class ServiceAppointment
    {
        /// <summary>
        /// 预约状态
        /// </summary>
        public enum AppointmentStatus
        {
            /// <summary>
            /// 待确认
            /// </summary>
            NewAppointment = 1,
            /// <summary>
            /// 已确认
            /// </summary>
            Confirmed = 2,
            /// <summary>
            /// 已取消
            /// </summary>
            Canceled = 3
        }
    }
}
