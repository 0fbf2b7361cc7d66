// Stand-in for DPI.Modbus (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.Modbus
{
    public enum ModbusCommunicationMode { RTU, RDMSLAVE }
    public partial class ModbusDataSource
    {
        public ModbusDataSource() { }
        public virtual string ConfigurationPath { get; set; }
    }
    public partial class ModbusHelper
    {
        public ModbusHelper() { }
        public static int ConvertByteDataToInt(byte[] p0, int p1, int p2) => default;
        public static int ModbusComputeRTUCRC(byte[] p0, int p1, int p2) => default;
    }
    public partial class TableNames
    {
        public TableNames() { }
        public virtual string DescriptionTable { get; set; }
        public virtual string NotesTable { get; set; }
        public static string TagConfigurationParams { get; set; }
        public virtual string TagDiagnosticsTrendParams { get; set; }
        public static object TagProfile { get; set; }
        public virtual object TagTable { get; set; }
    }
}
