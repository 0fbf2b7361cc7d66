// Stand-in for SOLRELIO.Core (SOLRELIO library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace SOLRELIO.Core
{
    public partial class SOLRELIOBase : global::System.ComponentModel.INotifyPropertyChanged
    {
        public SOLRELIOBase() { }
        public SOLRELIOBase(global::DPI.UI.IDPIContainer p0, global::DPI.Localization.IResourceProvider p1) { ResourceProvider = p1; }
        protected virtual void Dispose(bool isDisposable) { }
        public virtual event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string p0) => PropertyChanged?.Invoke(this, new global::System.ComponentModel.PropertyChangedEventArgs(p0));
        public virtual global::DPI.Localization.IResourceProvider ResourceProvider { get; set; }
    }
}
