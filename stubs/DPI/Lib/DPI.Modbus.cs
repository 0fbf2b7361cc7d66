// Stand-in for DPI.Modbus (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.Modbus
{
    // The modes a Modbus setting holds as its int Mode.
    public static partial class ModbusCommunicationMode
    {
        public const int RTU = 0;
        public const int RDMSLAVE = 1;
    }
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
}
