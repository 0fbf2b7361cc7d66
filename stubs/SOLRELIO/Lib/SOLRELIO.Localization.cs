// Stand-in for SOLRELIO.Localization (SOLRELIO library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace SOLRELIO.Localization
{
    public partial class ActuatorModelType
    {
        public ActuatorModelType() { }
        public static global::SOLRELIO.Localization.ActuatorModelType D6200 { get; set; }
        public static global::SOLRELIO.Localization.ActuatorModelType EFS { get; set; }
        public static global::SOLRELIO.Localization.ActuatorModelType F01 { get; set; }
        public static global::SOLRELIO.Localization.ActuatorModelType F02 { get; set; }
        public static global::SOLRELIO.Localization.ActuatorModelType F03 { get; set; }
        public static global::SOLRELIO.Localization.ActuatorModelType F04 { get; set; }
        public static global::SOLRELIO.Localization.ActuatorModelType F05 { get; set; }
        public static global::SOLRELIO.Localization.ActuatorModelType F22 { get; set; }
        public static global::SOLRELIO.Localization.ActuatorModelType F23 { get; set; }
        public static global::SOLRELIO.Localization.ActuatorModelType ICON2000 { get; set; }
        public static global::SOLRELIO.Localization.ActuatorModelType ICON3000 { get; set; }
        public static global::SOLRELIO.Localization.ActuatorModelType M2CP { get; set; }
        public static global::SOLRELIO.Localization.ActuatorModelType PPIU { get; set; }
        public static global::SOLRELIO.Localization.ActuatorModelType XTE3000 { get; set; }
    }
    public partial class AddScheduledTaskView
    {
        public AddScheduledTaskView() { }
        public AddScheduledTaskView(object p0, global::Microsoft.Practices.Composite.Events.IEventAggregator p1, object p2, global::System.Collections.ObjectModel.ObservableCollection<global::DPI.Core.DPIBase> p3) { }
        public virtual void Dispose() { }
        public virtual object ViewModel { get; set; }
    }
    public partial class CryptographyHelper
    {
        public CryptographyHelper() { }
        public static string Encrypt(string p0, bool p1) => default;
    }
    public partial class DataBaseNode
    {
        public DataBaseNode() { }
    }
    public partial class DortaTroNavigationTreeView
    {
        public DortaTroNavigationTreeView() { }
        public DortaTroNavigationTreeView(object p0, global::Microsoft.Practices.Composite.Events.IEventAggregator p1, object p2) { }
    }
    public partial class GlobalSetting
    {
        public GlobalSetting() { }
        public virtual object GetSetting(string p0) => default;
    }
    public enum HartModuleMode { ShortRangeModem, HartModem }
    public partial class HTMLInputElement
    {
        public HTMLInputElement() { }
        public virtual void click() { }
    }
    public partial interface IDevice
    {
        global::DPI.ControlFactory ControlFactory { get; set; }
        void Dispose();
        global::SOLRELIO.Common.IVariable GetOrCreateVariable(object p0);
        global::SOLRELIO.Controls.DeviceIdentity Identity { get; set; }
        bool IsFeatureSetMatch(object p0);
        void Read(string p0, out object p1);
        void RegisterControlWithRule(global::System.Windows.Controls.UserControl p0);
        void RemoveControl(global::System.Windows.Controls.UserControl p0);
        global::DPI.Localization.ResourceProvider ResourceProvider { get; set; }
    }
    public partial class IOPeriPheralNode
    {
        public IOPeriPheralNode() { }
    }
    public partial class IOPortNode
    {
        public IOPortNode() { }
    }
    public partial interface IResourceProvider : global::DPI.Localization.IResourceProvider
    {
        string GetString(string p0);
    }
    public partial class PropertiesView
    {
        public PropertiesView() { }
        public PropertiesView(object p0, global::Microsoft.Practices.Composite.Events.IEventAggregator p1, object p2, int p3, int p4, bool p5, global::System.DateTime p6, global::System.Collections.ObjectModel.ObservableCollection<global::DPI.Core.DPIBase> p7, bool p8) { }
        public virtual void Dispose() { }
        public virtual object ViewModel { get; set; }
    }
}
