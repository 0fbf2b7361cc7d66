// Stand-in for IPAddressControlLib (IPAddressControlLib library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace IPAddressControlLib
{
    public partial class IPAddressControl
    {
        public virtual void SetAddressBytes(byte[] p0) { }
        public virtual bool Validate() => default;
    }
}
