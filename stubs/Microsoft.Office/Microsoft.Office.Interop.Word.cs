// Stand-in for Microsoft.Office.Interop.Word (Microsoft library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace Microsoft.Office.Interop.Word
{
    public partial class Application
    {
        public Application() { }
        public virtual object Version { get; set; }
        public virtual bool Visible { get; set; }
    }
}
