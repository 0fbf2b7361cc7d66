/*
 * Turns a stored appointment status into a Chinese label: pending, confirmed or cancelled. The
 * single method returns null or empty input as given and parses the text case-insensitively into
 * ServiceAppointment.AppointmentStatus once. The showColor flag then picks a colored HTML form or
 * a plain form.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums
{
    public class ServiceAppointmentConverter
    {
        /// <summary>
        /// 预约状态
        /// </summary>
        public class AppointmentStatusConverter
        {
            /// <summary>
            /// 预约状态的枚举描述信息获取函数
            /// </summary>
            /// <param name="value">预约状态枚举对应的键值</param>
            /// <returns>预约状态的枚举对应描述信息</returns>
            public static string Convert_Value_ToText(string value, bool showColor)
            {
                // Null or empty input is returned before parsing, so neither throws.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // Parsing happens before the flag is read, so an unknown name throws
                // ArgumentException in both modes. For example, "2" gives Confirmed.
                ServiceAppointment.AppointmentStatus vc = (ServiceAppointment.AppointmentStatus)(System.Enum.Parse(typeof(ServiceAppointment.AppointmentStatus), value.ToString(), true));
                // True yields font-tagged labels (pending black, confirmed green, cancelled grey),
                // and false yields the same labels without markup.
                if (showColor)
                {
                    switch (vc)
                    {
                        case ServiceAppointment.AppointmentStatus.NewAppointment:
                            return "<font color='#000000'>待确认</font>";
                        case ServiceAppointment.AppointmentStatus.Confirmed:
                            return "<font color='green'>已确认</font>";
                        case ServiceAppointment.AppointmentStatus.Canceled:
                            return "<font color='#aaaaaa'>已取消</font>";
                        default:
                            // Numbers outside 1 to 3 parse but match no case, and they come back
                            // unchanged without a font tag.
                            return value.ToString();
                    }
                }
                else
                {
                    switch (vc)
                    {
                        case ServiceAppointment.AppointmentStatus.NewAppointment:
                            return "待确认";
                        case ServiceAppointment.AppointmentStatus.Confirmed:
                            return "已确认";
                        case ServiceAppointment.AppointmentStatus.Canceled:
                            return "已取消";
                        default:
                            return value.ToString();
                    }
                }
            }

        }
    }
}
