// Stand-in for DPI.Application (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.Application
{
    public partial class App
    {
        public App() { }
        public static global::DPI.Application.Current Current { get; set; }
        public static string GetAbsoultePath(string p0) => Path + p0;
        public static string Path { get; set; }
    }
    public partial class BufferedImage
    {
        public BufferedImage() { }
        public BufferedImage(global::com.quinncurtis.chart2dwpf.ChartView p0, object p1) { }
        public static global::DPI.Application.ImageFormats ImageFormats { get; set; }
        public virtual void Render() { }
        public virtual void SaveImage(string p0) { }
    }
    public partial class Current
    {
        public Current() { }
        public virtual global::System.Collections.Generic.Dictionary<string, object> Properties { get; set; }
    }
    public partial class ImageFormats
    {
        public ImageFormats() { }
        public virtual object Png { get; set; }
    }
    public partial class LicenseManager
    {
        public LicenseManager() { }
        public static bool IsThisFeatureLicensed(string p0, out bool p1) { p1 = default; return default; }
    }
    public enum ParameterType { SetpointPercentage, PositionPercentage, Torque, Current, PowerSupplyVoltage, MainVoltage, MotorSpeed, MotorTemperature, TerminalBoardTemperature, Temperature }
    public enum ProtocolMode { Serial, USB, TCPSnapOn, Ethernet, FFUSB, TCPSOLO, HARTFILEOLO, HARTUSB, USE_SNAPONADD_SOFTWARE, HARTTCPSOLO, MODBUSSerial, MODBUSTCP, RTSACPSerial, TCPRTSACPSOLO }
    public partial class Section
    {
        public Section() { }
        public virtual global::DPI.Windows.Children Children { get; set; }
        public virtual object GetElement(string p0) => global::DPI.ElementLookup.ByName(Children?.Childrens, p0);
    }
    public partial class Serializer<T>
    {
        public Serializer() { }
        // XML (de)serialization of a T.
        public static T DeserializeObject(string p0)
        {
            using (var reader = new global::System.IO.StringReader(p0))
                return (T)new global::System.Xml.Serialization.XmlSerializer(typeof(T)).Deserialize(reader);
        }
        public static string SerializeObject(object p0)
        {
            using (var writer = new global::System.IO.StringWriter())
            {
                new global::System.Xml.Serialization.XmlSerializer(typeof(T)).Serialize(writer, p0);
                return writer.ToString();
            }
        }
    }
    // A command or parameter of a register map (RegisterMapping.Commands, .Parameters).
    public partial class RegisterCommand
    {
        public RegisterCommand() { }
        public virtual string ActionName { get; set; }
        public virtual string CommandLabel { get; set; }
        public virtual string GroupName { get; set; }
        public virtual string Label { get; set; }
        public virtual string Name { get; set; }
        public virtual ushort RegisterNumber { get; set; }
        public virtual string WriteCommand { get; set; }
    }
}
