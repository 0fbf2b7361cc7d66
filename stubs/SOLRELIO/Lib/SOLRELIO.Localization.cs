// Stand-in for SOLRELIO.Localization (SOLRELIO library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace SOLRELIO.Localization
{
    public partial class AddScheduledTaskView
    {
        public AddScheduledTaskView() { }
        public AddScheduledTaskView(object p0, global::Microsoft.Practices.Composite.Events.IEventAggregator p1, object p2, global::System.Collections.ObjectModel.ObservableCollection<global::DPI.Core.DPIBase> p3) { }
        public virtual void Dispose() { }
        public virtual object ViewModel { get; set; }
    }
    public partial class DortaTroNavigationTreeView
    {
        public DortaTroNavigationTreeView() { }
        public DortaTroNavigationTreeView(object p0, global::Microsoft.Practices.Composite.Events.IEventAggregator p1, object p2) { }
    }
    public partial class IOPortNode
    {
        public IOPortNode() { }
    }
    public partial class PropertiesView
    {
        public PropertiesView() { }
        public PropertiesView(object p0, global::Microsoft.Practices.Composite.Events.IEventAggregator p1, object p2, int p3, int p4, bool p5, global::System.DateTime p6, global::System.Collections.ObjectModel.ObservableCollection<global::DPI.Core.DPIBase> p7, bool p8) { }
        public virtual void Dispose() { }
        public virtual object ViewModel { get; set; }
    }
}
