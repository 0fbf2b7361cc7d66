// Stand-in for DPI.Comms (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.Comms
{
    public partial class CommStatus
    {
        public const int Connected = (int)global::DPI.Network.CommunicationStatus.DeviceConnected;
    }
}
