// Types of part 002 (PRINENOR.Controls.Protocols) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Protocols
{
    public partial class Fieldbus
    {
        public Fieldbus() { }
    }
    public partial class HART
    {
        public HART() { }
    }
}
