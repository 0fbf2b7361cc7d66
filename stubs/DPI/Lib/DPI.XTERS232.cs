// Stand-in for DPI.XTERS232 (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.XTERS232
{
    public partial class Device
    {
        public Device() { }
        public static global::DPI.XTERS232.Device Identity { get; set; }
        public static global::DPI.Localization.IResourceProvider ResourceProvider { get; set; }
        public static string WidgetSetName { get; set; }
    }
    public partial class XTERS232
    {
        public XTERS232() { }
    }
    public enum XTERS232CommunicationMode { XTAlert, RTSACP }
    public partial class XTERS232DataSource
    {
        public XTERS232DataSource() { }
        public virtual string ConfigurationPath { get; set; }
    }
}
