// Types of part 002 (PRINENOR.Controls.ViewModels.RTSFirmwareUpgrade) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewModels.RTSFirmwareUpgrade
{
    // RTSUpgradeFirmwareView 的视图模型；ResourceProvider 来自 BaseViewModel
    public partial class RTSFirmwareUpgradeViewModel : global::PRINENOR.Controls.BaseViewModel
    {
        /// <summary>
        /// Unlike HistoryLogsViewModel, this takes the resource provider as its own argument, so
        /// device is only stored, never dereferenced here; a null device is accepted and left in
        /// Device.
        /// </summary>
        public RTSFirmwareUpgradeViewModel(global::DPI.UI.IDPIContainer unityContainer, global::Microsoft.Practices.Composite.Events.IEventAggregator eventAggregator, global::DPI.Localization.IResourceProvider resourceProvider, global::DPI.Client.ClientFDADevice device)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            Device = device;
        }
        public event OnClosedDelegate close;
        public virtual global::DPI.Network.Device Device { get; set; }
        public virtual bool IsShowDialog { get; set; }
        public virtual bool SkipResetMCU { get; set; }
        /// <summary>
        /// These three lists start empty, not null, so readers can enumerate them straight away.
        /// </summary>
        public virtual global::System.Collections.Generic.List<global::PRINENOR.Controls.ViewModels.RTSFirmwareUpgrade.FWDetails> CurrentFWDetails { get; set; } = new global::System.Collections.Generic.List<global::PRINENOR.Controls.ViewModels.RTSFirmwareUpgrade.FWDetails>();
        public virtual global::System.Collections.Generic.List<string> HardwareTypeList { get; set; } = new global::System.Collections.Generic.List<string>();
        public virtual global::System.Collections.Generic.List<string> StatusLogs { get; set; } = new global::System.Collections.Generic.List<string>();
        public virtual object AddDetailsToFileList(string filePath, string hardwareType) => default;
        public virtual bool IsDeviceConnected() => default;
        public virtual object ReadCurrentVersions() => default;
        // 视图的固件文件表（FirmwareFileList 绑定）
        public virtual global::System.Collections.ObjectModel.ObservableCollection<global::DPI.FirmwareFileProperties> FirmwareFileList { get; } = new global::System.Collections.ObjectModel.ObservableCollection<global::DPI.FirmwareFileProperties>();
        /// <summary>
        /// FirmwareFileList has no setter, so the collection the view bound to is the one edited
        /// here. ObservableCollection.Remove drops the first item equal to fileProperties and
        /// raises CollectionChanged so the bound list updates; it returns false and changes nothing
        /// when no such item is present.
        /// </summary>
        public virtual bool RemoveItemFromFileList(global::DPI.FirmwareFileProperties fileProperties) => FirmwareFileList.Remove(fileProperties);
        public virtual void StartFirmwareDownload() { }
    }
    // CurrentFWDetails 的一行（当前固件版本）
    public partial class FWDetails
    {
        /// <summary>
        /// An int, so a row whose value was never set reads 0.
        /// </summary>
        public virtual int FWBootloaderNumber { get; set; }
    }
}
