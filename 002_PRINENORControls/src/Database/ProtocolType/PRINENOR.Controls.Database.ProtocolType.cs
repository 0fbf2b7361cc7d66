// Types of part 002 (PRINENOR.Controls.Database.ProtocolType) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Database.ProtocolType
{
    public partial class HART
    {
        public HART() { }
        public static string ToString() => default;
    }
    public partial class Modbus
    {
        public Modbus() { }
        public static string ToString() => default;
    }
}
