// Stand-in for QCChart2DWPF3 (QCChart2DWPF3 library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace QCChart2DWPF3
{
    public static class NamespaceDoc { }
}
