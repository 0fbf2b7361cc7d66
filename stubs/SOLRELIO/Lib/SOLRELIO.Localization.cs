// Stand-in for SOLRELIO.Localization (SOLRELIO library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace SOLRELIO.Localization
{
    public partial class DortaTroNavigationTreeView
    {
        public DortaTroNavigationTreeView() { }
        public DortaTroNavigationTreeView(object p0, global::Microsoft.Practices.Composite.Events.IEventAggregator p1, object p2) { }
    }
    public partial class IOPortNode
    {
        public IOPortNode() { }
    }
}
