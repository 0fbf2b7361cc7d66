// Stand-in for DPI.Included.Protocol.RTSACP (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.Included.Protocol.RTSACP
{
    public static class NamespaceDoc { }
}
