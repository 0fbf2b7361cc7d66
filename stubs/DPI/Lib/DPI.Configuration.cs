// Stand-in for DPI.Configuration (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.Configuration
{
    public partial class Configuration
    {
        public Configuration() { }
        public virtual global::DPI.Configuration.DeviceInformationDictionary DeviceInformationDictionary { get; set; }
        public virtual global::DPI.Common.ChannelDefinition GetChannelDefinition(string p0) => default;
        public virtual global::DPI.Common.DeviceDefinition GetDeviceDefinition(object p0) => default;
        public virtual global::DPI.Common.DeviceDefinition GetDeviceDefinition(int p0, int p1) => default;
        public virtual global::DPI.Common.DeviceInformationDefinition GetDeviceInformation(string p0) => default;
        public virtual global::DPI.Util.Section GetSection(string p0) => default;
        public virtual void Load(string p0) { }
    }
    public partial class ConfigurationElement : global::DPI.Common.WidgetDefinition
    {
        public ConfigurationElement() { }
        public virtual object GetElement(string p0) => global::DPI.ElementLookup.ByName(Children, p0);
    }
    public partial class Definitions
    {
        public Definitions() { }
        public virtual global::DPI.Common.AppOperations Operations { get; set; }
    }
    public partial class DeviceConfiguration
    {
        public DeviceConfiguration() { }
        public static global::DPI.Configuration.Definitions Definitions { get; set; }
        public virtual object GetSection(string p0) => default;
        public virtual global::DPI.Configuration.ConfigurationElement GetWidgetDefinition(string p0) => default;
    }
    public partial class DeviceInformationDictionary : global::System.Collections.Generic.Dictionary<string, global::DPI.Common.ElementDefinition>
    {
        public DeviceInformationDictionary() { }
    }
    public partial class FFDeviceConfiguration
    {
        public FFDeviceConfiguration() { }
        public FFDeviceConfiguration(object p0) { }
        public virtual global::DPI.Util.Section GetSection(string p0) => default;
        public virtual void Load(object p0) { }
    }
    public partial class HartDeviceConfiguration
    {
        public HartDeviceConfiguration() { }
        public HartDeviceConfiguration(object p0) { }
        public virtual global::DPI.Util.Section GetSection(string p0) => default;
        public virtual void Load(object p0) { }
    }
    public partial interface IConfigurationElement { }
    public partial class ModbusDeviceConfiguration
    {
        public ModbusDeviceConfiguration() { }
        public ModbusDeviceConfiguration(object p0) { }
        public virtual global::DPI.Util.Section GetSection(string p0) => default;
        public virtual void Load(object p0) { }
    }
    public partial class ReadOnlyObservableConfigurationElementCollection : global::System.Collections.Generic.List<global::PRINENOR.IConfigurationElement>
    {
        public ReadOnlyObservableConfigurationElementCollection() { }
    }
    public partial class RTSACPDeviceConfiguration
    {
        public RTSACPDeviceConfiguration() { }
        public RTSACPDeviceConfiguration(object p0) { }
        public virtual global::DPI.Util.Section GetSection(string p0) => default;
        public virtual void Load(object p0) { }
    }
    public partial class XTERS232DeviceConfiguration
    {
        public XTERS232DeviceConfiguration() { }
        public XTERS232DeviceConfiguration(object p0) { }
        public virtual global::DPI.Util.Section GetSection(string p0) => default;
        public virtual void Load(object p0) { }
    }
}
