// Stand-in for SOLRELIO.Network (SOLRELIO library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace SOLRELIO.Network
{
    public partial class Device
    {
        public Device() { }
    }
    public enum NetworkMode { HART, HARTNETWORK }
}
