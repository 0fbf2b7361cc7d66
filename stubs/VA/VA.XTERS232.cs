// Stand-in for VA.XTERS232 (VA library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace VA.XTERS232
{
    public static class NamespaceDoc { }
}
