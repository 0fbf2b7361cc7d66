// Stand-in for SOLRELIO.Network (SOLRELIO library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace SOLRELIO.Network
{
    public partial class Device
    {
        public Device() { }
        // The same device under DPI's name (the part casts its DPI devices to this one): its data source and strings.
        public static explicit operator Device(global::DPI.Network.Device device)
        {
            return device == null ? null : new Device { DataSource = device.DataSource, ResourceProvider = device.ResourceProvider as global::DPI.Localization.ResourceProvider };
        }
        public virtual global::DPI.Network.DataSource DataSource { get; set; }
        public virtual global::SOLRELIO.Common.CommState GetCommunicationStatus() => default;
        public virtual global::SOLRELIO.Controls.DeviceIdentity Identity { get; set; }
        public virtual bool IsFeatureSetMatch(object p0) => default;
        public virtual void RegisterControlWithRule(global::SOLRELIO.UI.IControl p0) { }
        public virtual global::DPI.Localization.ResourceProvider ResourceProvider { get; set; }
        public virtual object WidgetCollection { get; set; }
        public virtual global::SOLRELIO.Common.StatusCode Write(global::SOLRELIO.Common.OperationContext p0, global::SOLRELIO.ItemValueCollection p1, out global::SOLRELIO.ItemResultCollection p2, out global::SOLRELIO.Common.DiagnosticInfoCollection p3) { p2 = default; p3 = default; return default; }
    }
    public partial interface IDevice : global::DPI.Network.IDevice
    {
        void Dispose();
        void RegisterControlWithRule(object p0);
        global::SOLRELIO.Common.StatusCode Write(global::DPI.Common.OperationContext p0, global::SOLRELIO.ItemValueCollection p1, out global::SOLRELIO.ItemResultCollection p2, out global::SOLRELIO.Common.DiagnosticInfoCollection p3);
    }
    public static partial class NetworkMode
    {
        public const int HART = 0;
        public const int HARTNETWORK = 1;
    }
}
