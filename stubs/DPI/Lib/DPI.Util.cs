// Stand-in for DPI.Util (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.Util
{
    public partial class ComPortHelper
    {
        public ComPortHelper() { }
        // The serial ports of this machine; network probes answer as for a device that is not there.
        public static bool CheckAvailableTCPPort(int p0) => default;
        public static global::System.Collections.ObjectModel.ObservableCollection<string> GetHartPorts() => new global::System.Collections.ObjectModel.ObservableCollection<string>(global::System.IO.Ports.SerialPort.GetPortNames());
        public static global::System.Collections.ObjectModel.ObservableCollection<string> GetModbusPorts() => new global::System.Collections.ObjectModel.ObservableCollection<string>(global::System.IO.Ports.SerialPort.GetPortNames());
        public static global::System.Collections.ObjectModel.ObservableCollection<string> GetRTSACPPorts() => new global::System.Collections.ObjectModel.ObservableCollection<string>(global::System.IO.Ports.SerialPort.GetPortNames());
        public static global::System.Collections.ObjectModel.ObservableCollection<string> GetXTERS232Ports() => new global::System.Collections.ObjectModel.ObservableCollection<string>(global::System.IO.Ports.SerialPort.GetPortNames());
        public static bool PingHost(object p0) => default;
    }
    public partial class EnumUtility
    {
        public EnumUtility() { }
        /// <summary>The value's [Description] text, else its name.</summary>
        public static string GetEnumDescription(object p0)
        {
            if (p0 == null) return null;
            var field = p0.GetType().GetField(p0.ToString());
            var description = field == null ? null : (global::System.ComponentModel.DescriptionAttribute)global::System.Attribute.GetCustomAttribute(field, typeof(global::System.ComponentModel.DescriptionAttribute));
            return description != null ? description.Description : p0.ToString();
        }
    }
    public partial class ObservableCollectionEx<T> : global::System.Collections.ObjectModel.ObservableCollection<T>
    {
        public ObservableCollectionEx() { }
    }
    public partial class Section : global::DPI.Application.Section
    {
        public Section() { }
        public virtual global::System.Collections.Generic.List<global::PRINENOR.IConfigurationElement> Children { get; set; } = new global::System.Collections.Generic.List<global::PRINENOR.IConfigurationElement>();
        public virtual object GetElement(string p0) => global::DPI.ElementLookup.ByName(Children, p0);
    }
}
