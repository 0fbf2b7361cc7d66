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
        // p2 bytes from offset p1, most significant first (Modbus register order).
        public static int ConvertByteDataToInt(byte[] p0, int p1, int p2) { int v = 0; for (int i = p1; i < p1 + p2; i++) v = (v << 8) | p0[i]; return v; }
        // CRC-16/MODBUS (init 0xFFFF, reflected polynomial 0xA001) of p2 bytes from offset p1.
        public static int ModbusComputeRTUCRC(byte[] p0, int p1, int p2)
        {
            int crc = 0xFFFF;
            for (int i = p1; i < p1 + p2; i++)
            {
                crc ^= p0[i];
                for (int b = 0; b < 8; b++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
            }
            return crc;
        }
    }
}
