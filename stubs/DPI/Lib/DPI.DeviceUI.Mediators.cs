// Stand-in for DPI.DeviceUI.Mediators (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.DeviceUI.Mediators
{
    public partial class Device
    {
        public Device() { }
        public static global::DPI.Client.Enumeration FDADeviceConfiguration { get; set; }
        public static object Read(string p0, out object p1) { p1 = default; return default; }
        public static void Read(global::DPI.Common.OperationContext p0, global::DPI.Data.ItemCollection p1, out global::DPI.Data.ItemValueResultCollection p2, out global::DPI.Common.DiagnosticInfoCollection p3) { p2 = default; p3 = default; }
    }
}
