// Stand-in for SOLRELIO.Controls, SOLRELIO.UI (SOLRELIO library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace SOLRELIO.Controls
{
    public partial class DataControl
    {
        protected virtual void ApplyControlState() { }
        public virtual void ApplyLabels() { }
        public virtual void Close() { }
        public virtual global::DPI.Network.CommunicationStatus CommunicationStatus { get; set; }
        public virtual global::DPI.UI.IDPIContainer Container { get; set; }
        public virtual string ControlLabel { get; set; }
        public virtual global::SOLRELIO.UI.IWidgetController Controller { get; set; }
        public virtual string ControlName { get; set; }
        public virtual global::DPI.Controls.ControlStyle ControlStyle { get; set; }
        public virtual object ControlType { get; set; }
        public virtual global::SOLRELIO.Common.ControlDefinition CreateControlDefinition() => default;
        public virtual global::DPI.Data.DataItem DataItem { get; set; }
        public virtual global::PRINENOR.IConfigurationElement Definition { get; set; }
        public virtual global::SOLRELIO.Network.IDevice Device { get; set; }
        protected virtual void Dispose(bool isDisposable) { }
        public virtual bool Enabled { get; set; }
        public virtual global::DPI.Core.GlobalSetting GlobalSetting { get; set; }
        public virtual string IncludeIf { get; set; }
        public virtual void Initialize() { }
        public virtual void InitializeConverter() { }
        public virtual void OnCultureChanged(string culture) { }
        public virtual void SetDataItem(object p0) { if (p0 is global::DPI.Data.DataItem item) DataItem = item; }
        public virtual void SetStatus(global::SOLRELIO.Common.IOStatus p0) { }
        public virtual global::SOLRELIO.Controls.UnitDataItem UnitDataItem { get; set; }
        public virtual void UpdateDataSetValue(object dataSetValue) { }
        public virtual void UpdateText() { }
        public virtual bool Visible { get; set; }
    }
    public partial class ImageStateControl
    {
        public virtual void Dispose() { }
    }
    public partial class TableLayoutControl
    {
        public virtual global::System.Collections.Generic.List<global::SOLRELIO.UI.IControl> ControlList { get; set; }
    }
    public partial class WindowControl
    {
        protected virtual void Dispose(bool isDisposable) { }
        public virtual void Dispose() { Dispose(true); }
        public virtual void WindowClosing(object sender, global::System.ComponentModel.CancelEventArgs e) { }
        public virtual void WindowKeyDown(object sender, global::System.Windows.Input.KeyEventArgs e) { }
    }
}
namespace SOLRELIO.UI
{
    public partial class VAWindowControl
    {
        protected virtual void Dispose(bool isDisposable) { }
        public virtual void Dispose() { Dispose(true); }
        public virtual void WindowClosing(object sender, global::System.ComponentModel.CancelEventArgs e) { }
    }
}
