// Stand-in for VA.Windows.Forms.Views.XTC10 (VA library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace VA.Windows.Forms.Views.XTC10
{
    public static class NamespaceDoc { }
}
