// Stand-in for PRINENOR.Hart, PRINENOR.HART (PRINENOR library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace PRINENOR.Hart
{
    public static class NamespaceDoc { }
}
namespace PRINENOR.HART
{
    public static class NamespaceDoc { }
}
