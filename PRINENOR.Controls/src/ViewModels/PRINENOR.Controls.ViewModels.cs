// Types of part 002 (PRINENOR.Controls.ViewModels) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewModels
{
    public partial class LicenseManager
    {
        public LicenseManager() { }
        /// <summary>
        /// Static and settable, so one instance is shared by every caller in the process; it reads
        /// null until something assigns it.
        /// </summary>
        public static global::PRINENOR.Controls.ViewModels.LicenseManager CurrentUser { get; set; }
        public virtual string CustomerCompany { get; set; }
        public virtual string CustomerSerialNo { get; set; }
        public virtual string CustomerSite { get; set; }
        /// <summary>
        /// Answers through both the return value and the out flag, so callers can read either one;
        /// as written, both come back false for any argument, null included.
        /// </summary>
        public static bool IsThisFeatureLicensed(string p0, out bool p1) { p1 = default; return default; }
    }
    public partial class TrendAnalysisViewModel
    {
        public TrendAnalysisViewModel() { }
    }
    // HistoryLogs 视图的视图模型；Close 来自 BaseViewModel
    public partial class HistoryLogsViewModel : global::PRINENOR.Controls.BaseViewModel
    {
        /// <summary>
        /// Reads device.ResourceProvider while building the base call, so a null device throws
        /// NullReferenceException before the base constructor runs; the device itself is not kept
        /// by this class.
        /// </summary>
        public HistoryLogsViewModel(global::DPI.UI.IDPIContainer unityContainer, global::Microsoft.Practices.Composite.Events.IEventAggregator eventAggregator, global::DPI.Client.ClientFDADevice device)
            : base(unityContainer, eventAggregator, device.ResourceProvider)
        {
        }
        /// <summary>
        /// Both lists start empty rather than null, so a view can bind to them and enumerate them
        /// before anything loads them.
        /// </summary>
        public virtual global::System.Collections.Generic.List<global::System.Collections.Generic.KeyValuePair<string, string>> ActuatorInfoParameters { get; set; } = new global::System.Collections.Generic.List<global::System.Collections.Generic.KeyValuePair<string, string>>();
        public virtual global::System.Collections.Generic.List<global::PRINENOR.Controls.ViewModels.HistoryLogInfo> HistoryLogs { get; set; } = new global::System.Collections.Generic.List<global::PRINENOR.Controls.ViewModels.HistoryLogInfo>();
        public virtual bool EnableClearHistory { get; set; }
        public virtual bool ClearHistoryLog() => default;
        public virtual void LoadHistoryLogs(bool isDetailHistoryLogs) { }
        public virtual void ReadActuatorInformation() { }
    }
}
