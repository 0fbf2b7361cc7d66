// Types of part 002 (PRINENOR.Controls.Database.ProtocolType) that its files use and none of them declares; members as the callers use them.
// The model and protocol names: each one's ToString gives its own name (the value a device identity holds).
namespace PRINENOR.Controls.Database.ProtocolType
{
    public partial class HART
    {
        public HART() { }
        public static string ToString() => nameof(HART);
    }
    public partial class Modbus
    {
        public Modbus() { }
        public static string ToString() => nameof(Modbus);
    }
}
