// Stand-in for SOLRELIO.UI (SOLRELIO library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace SOLRELIO.UI
{
    public partial class ControlCollection
    {
        public ControlCollection() { }
        private readonly global::System.Collections.Generic.List<object> _controls = new global::System.Collections.Generic.List<object>();
        public virtual void Add(object p0) => _controls.Add(p0);
        public virtual void Dispose() { }
        public virtual object this[int p0] { get => _controls[p0]; set => _controls[p0] = value; }
    }
    public partial class DataBaseNode
    {
        public DataBaseNode() { }
    }
    public enum HartModuleMode { HartModem, ShortRangeModem }
    public partial interface IControl
    {
        global::SOLRELIO.UI.IWidgetController Controller { get; set; }
        global::SOLRELIO.Common.ControlDefinition Definition { get; set; }
        global::SOLRELIO.Network.IDevice Device { get; set; }
        bool Enabled { get; set; }
        void Initialize();
        bool Visible { get; set; }
    }
    public partial interface IWidgetController
    {
        void AddControl(global::SOLRELIO.UI.IControl p0);
        void ExecuteEvent(global::SOLRELIO.Common.ImageStateDefinition p0);
        void ExecuteOperation(global::SOLRELIO.Common.ImageStateDefinition p0);
    }
    public partial class OnClosedDelegate
    {
        public OnClosedDelegate() { }
        public OnClosedDelegate(global::System.Action p0) { }
    }
}
