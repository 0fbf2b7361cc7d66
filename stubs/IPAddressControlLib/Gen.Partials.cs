// Stand-in for IPAddressControlLib (IPAddressControlLib library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace IPAddressControlLib
{
    public partial class IPAddressControl
    {
        public virtual void SetAddressBytes(byte[] p0) { Text = p0 == null ? string.Empty : string.Join(".", p0); }
        // Four dotted fields of 0 to 255.
        public virtual bool Validate() { var fields = Text.Split('.'); return fields.Length == 4 && global::System.Array.TrueForAll(fields, f => byte.TryParse(f, out byte b)); }
    }
}
