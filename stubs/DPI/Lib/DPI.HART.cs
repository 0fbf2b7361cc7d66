// Stand-in for DPI.Hart, DPI.HART (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.HART
{
    public partial class HartDataSource
    {
        public HartDataSource() { }
        public virtual string ConfigurationPath { get; set; }
    }
}
namespace DPI.Hart
{
    public static class NamespaceDoc { }
}
