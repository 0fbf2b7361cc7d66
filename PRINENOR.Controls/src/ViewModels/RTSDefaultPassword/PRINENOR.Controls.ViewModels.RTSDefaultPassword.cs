// Types of part 002 (PRINENOR.Controls.ViewModels.RTSDefaultPassword) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewModels.RTSDefaultPassword
{
    public partial class RTSDefaultPasswordViewModel
    {
        public RTSDefaultPasswordViewModel() { }
        // 视图的文字取自设备的资源
        public RTSDefaultPasswordViewModel(global::DPI.UI.IDPIContainer p0, global::Microsoft.Practices.Composite.Events.IEventAggregator p1, global::DPI.Client.ClientFDADevice p2) { ResourceProvider = p2?.ResourceProvider as global::DPI.Localization.ResourceProvider; }
        public virtual event global::System.Action Close;
        public virtual void Dispose() { }
        public virtual void LoadPassword() { }
        public virtual global::DPI.Localization.ResourceProvider ResourceProvider { get; set; }
    }
}
