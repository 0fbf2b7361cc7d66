// Types of part 002 (PRINENOR.Controls.ViewModels.BusInfo) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewModels.BusInfo
{
    public partial class BusInfoViewModel
    {
        public BusInfoViewModel() { }
        // 视图的文字取自设备的资源
        public BusInfoViewModel(global::DPI.UI.IDPIContainer p0, global::Microsoft.Practices.Composite.Events.IEventAggregator p1, global::DPI.Client.ClientFDADevice p2) { ResourceProvider = p2?.ResourceProvider; }
        public virtual event global::System.Action Close;
        public virtual void Dispose() { }
        public virtual void LoadLonworkData() { }
        public virtual void LoadOtherBusData() { }
        public virtual void LoadProfiBusData() { }
        public virtual global::PRINENOR.Controls.BusType ReadHardwareConfiguration() => default;
        public virtual global::DPI.Localization.IResourceProvider ResourceProvider { get; set; }
    }
}
