// Stand-in for SOLRELIO.UI (SOLRELIO library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace SOLRELIO.UI
{
    public partial class ActuatorModelType
    {
        public ActuatorModelType() { }
        public static global::SOLRELIO.UI.ActuatorModelType D6200 { get; set; }
        public static global::SOLRELIO.UI.ActuatorModelType EFS { get; set; }
        public static global::SOLRELIO.UI.ActuatorModelType F01 { get; set; }
        public static global::SOLRELIO.UI.ActuatorModelType F02 { get; set; }
        public static global::SOLRELIO.UI.ActuatorModelType F03 { get; set; }
        public static global::SOLRELIO.UI.ActuatorModelType F04 { get; set; }
        public static global::SOLRELIO.UI.ActuatorModelType F05 { get; set; }
        public static global::SOLRELIO.UI.ActuatorModelType F22 { get; set; }
        public static global::SOLRELIO.UI.ActuatorModelType F23 { get; set; }
        public static global::SOLRELIO.UI.ActuatorModelType ICON2000 { get; set; }
        public static global::SOLRELIO.UI.ActuatorModelType ICON3000 { get; set; }
        public static global::SOLRELIO.UI.ActuatorModelType M2CP { get; set; }
        public static global::SOLRELIO.UI.ActuatorModelType PPIU { get; set; }
        public static global::SOLRELIO.UI.ActuatorModelType XTE3000 { get; set; }
    }
    public partial class App
    {
        public App() { }
        public static string GetAbsoultePath(string p0) => default;
        public static string Path { get; set; }
    }
    public partial class ControlCollection
    {
        public ControlCollection() { }
        public virtual void Add(object p0) { }
        public virtual void Dispose() { }
        public virtual object this[int p0] { get => default; set { } }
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
    public partial class GlobalSetting
    {
        public GlobalSetting() { }
        public static object GetSetting(string p0) => default;
    }
    public enum HartModuleMode { ShortRangeModem, HartModem }
    public partial interface IControl
    {
        global::SOLRELIO.UI.IWidgetController Controller { get; set; }
        global::SOLRELIO.Common.ControlDefinition Definition { get; set; }
        global::SOLRELIO.Network.IDevice Device { get; set; }
        bool Enabled { get; set; }
        void Initialize();
        bool Visible { get; set; }
    }
    public partial class IDPIContainer
    {
        public IDPIContainer() { }
        public virtual global::Microsoft.Practices.Unity.IUnityContainer CreateChildContainer() => default;
        public virtual void RegisterInstance(object p0) { }
        public virtual void RegisterInstance<T>(object p0) { }
        public virtual global::DPI.Common.IRegionManager Resolve<T>() => default;
    }
    public partial class IOPeriPheralNode
    {
        public IOPeriPheralNode() { }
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
    public partial class SetConnectionPasswordViewModel
    {
        public SetConnectionPasswordViewModel() { }
        public SetConnectionPasswordViewModel(global::SOLRELIO.UI.IDPIContainer p0, global::Microsoft.Practices.Composite.Events.IEventAggregator p1, global::DPI.Client.ClientFDADevice p2) { }
        public virtual event System.EventHandler Close;
        public virtual string ConnectionPassword { get; set; }
        public virtual global::DPI.Localization.ResourceProvider ResourceProvider { get; set; }
        public virtual void Save(object p0) { }
        public virtual bool ShowPasswordEnabled { get; set; }
    }
    public partial class StatusCode
    {
        public StatusCode() { }
        public static global::SOLRELIO.UI.StatusCode Bad { get; set; }
        public static bool IsDeviceBusy(object p0) => default;
        public static bool IsError(object p0) => default;
        public static bool IsGood(object p0) => default;
    }
}
