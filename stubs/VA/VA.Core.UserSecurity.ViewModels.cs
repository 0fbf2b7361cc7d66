// Stand-in for VA.Core.UserSecurity.ViewModels (VA library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace VA.Core.UserSecurity.ViewModels
{
    public partial class ActuatorModelType
    {
        public ActuatorModelType() { }
        public static object DNX { get; set; }
        public static object EFS { get; set; }
        public static object GVSHART { get; set; }
        public static object ICON2000 { get; set; }
        public static object ICON3000 { get; set; }
        public static object IQT { get; set; }
        public static object MaxPro { get; set; }
        public static object MX { get; set; }
        public static object None { get; set; }
        public static object QMax { get; set; }
        public static object Rotork { get; set; }
        public static object Velan { get; set; }
        public static object XTE3000 { get; set; }
    }
}
