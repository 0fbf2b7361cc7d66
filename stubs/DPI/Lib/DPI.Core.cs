// Stand-in for DPI.Core (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.Core
{
    public partial class ConnectionProtocol
    {
        public ConnectionProtocol() { }
        public virtual object RS232 { get; set; }
    }
    public partial class DataItem
    {
        public DataItem() { }
        public virtual bool IsHot { get; set; }
        public virtual string Name { get; set; }
        public virtual object UserValue { get; set; }
    }
    public partial class DPIBase
    {
        public DPIBase() { }
        public DPIBase(global::DPI.UI.IDPIContainer p0, global::DPI.Localization.IResourceProvider p1) { }
        public virtual global::DPI.Core.ConnectionProtocol ConnectionProtocol { get; set; }
        public static string DefaultGroup { get; set; }
        protected virtual void Dispose(bool isDisposable) { }
        public virtual void Dispose() { }
        public virtual global::DPI.Core.Frequency Frequency { get; set; }
        public virtual global::DPI.UI.IControl GetControl(object p0) => default;
        public virtual bool IsSelected { get; set; }
        public static string Name { get; set; }
        public virtual global::DPI.Windows.NetworkTopologyModel NetworkTopologyModel { get; set; }
        public virtual void OnPropertyChanged(string p0) { }
        public virtual global::SOLRELIO.Localization.IResourceProvider ResourceProvider { get; set; }
        public virtual global::DPI.UI.IDPIContainer UnityContainer { get; set; }
        public virtual void UpdateDatasetDictionary(object p0, object p1) { }
    }
    public partial class Frequency
    {
        public Frequency() { }
        public virtual int Current { get; set; }
        public virtual int Daily { get; set; }
        public virtual int Monthly { get; set; }
        public virtual int Weekly { get; set; }
        public virtual int Yearly { get; set; }
    }
    public partial class GlobalSetting
    {
        public GlobalSetting() { }
        public virtual object GetSetting(object p0) => default;
        public static void SetSetting(object p0, object p1) { }
    }
    public partial class Parity
    {
        public Parity() { }
        public virtual void Dispose() { }
        public virtual int ID { get; set; }
        public virtual string Name { get; set; }
        public static global::DPI.Util.ObservableCollectionEx<global::DPI.Core.Parity> Parities(global::DPI.Localization.ResourceProvider p0) => default;
    }
}
