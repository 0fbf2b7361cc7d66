// Stand-in for DPI.Core (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.Core
{
    public partial class AppCommands
    {
        public AppCommands() { }
        public const string AddNewTag = "AddNewTag";
        public const string AMSUpdateNodeUpdate = "AMSUpdateNodeUpdate";
        public const string BuildDBTree = "BuildDBTree";
        public const string CreateDeviceInstance = "CreateDeviceInstance";
        public const string DeleteTag = "DeleteTag";
        public const string NavigationActivate = "NavigationActivate";
        public const string RemoveDeviceNodeTree = "RemoveDeviceNodeTree";
        public const string SelectedNodeIconUpdate = "SelectedNodeIconUpdate";
        public const string SelectedNodeUpdate = "SelectedNodeUpdate";
        public const string TagUpdate = "TagUpdate";
        public const string TaskStatusRefresh = "TaskStatusRefresh";
        public const string UpdateTag = "UpdateTag";
        public const string UpdateTagInfo = "UpdateTagInfo";
        public const string VAPopupLaunch = "VAPopupLaunch";
        public const string WidgetLaunch = "WidgetLaunch";
    }
    public partial class AppConstants
    {
        public AppConstants() { }
        public virtual string HART_UNIQUE_ID { get; set; }
        public virtual string UID { get; set; }
    }
    public partial class BadStatusCheckV2
    {
        public BadStatusCheckV2() { }
        public virtual int CommDisabled { get; set; }
    }
    public partial class BitWise
    {
        public BitWise() { }
        public virtual int AUTO { get; set; }
        public virtual int MAN { get; set; }
        public virtual int OOS { get; set; }
    }
    public partial class CommonStringID
    {
        public CommonStringID() { }
        public virtual string res_ApplicationTitle { get; set; }
    }
    public partial class CommunicationStatusValues
    {
        public CommunicationStatusValues() { }
        public virtual int Good { get; set; }
    }
    public partial class ConnectionProtocol
    {
        public ConnectionProtocol() { }
        public virtual object RS232 { get; set; }
    }
    public partial class ConnectionString
    {
        public ConnectionString() { }
        public static readonly DeviceModels DeviceModel = new DeviceModels();
        // Device model names by key; the stand-in holds no model table, so a key names itself.
        public partial class DeviceModels
        {
            public string this[string key] => key;
        }
    }
    public partial class ControlModes
    {
        public ControlModes() { }
        public virtual int Analog { get; set; }
        public virtual int Analog_Mode { get; set; }
        public virtual int HandSignal { get; set; }
        public virtual int ManualOverride { get; set; }
    }
    public partial class DatabaseColumn
    {
        public DatabaseColumn() { }
        public virtual string ActuatorModel { get; set; }
        public virtual string ActuatorPollingAddress { get; set; }
        public virtual string ActuatorSerialNumber { get; set; }
        public virtual string Creator { get; set; }
        public virtual string CustomIconNumber { get; set; }
        public virtual string DeviceRevision { get; set; }
        public virtual string FFTag { get; set; }
        public virtual string HARTTag { get; set; }
        public virtual string MuxAddress { get; set; }
        public virtual string ParameterSetVersion { get; set; }
        public virtual string ProtocolType { get; set; }
        public virtual string Tag { get; set; }
        public virtual string UseDefaultActuatorIcon { get; set; }
    }
    public partial class DeviceConstants
    {
        public DeviceConstants() { }
        public const string CONNECTIONTYPE = "CONNECTIONTYPE";
        public const string DEVICETYPECODE = "DEVICETYPECODE";
        public const string HART_UNIQUE_ID = "HART_UNIQUE_ID";
        public const string HARTDEVICEID = "HARTDEVICEID";
        public const string MANUFACTUREID = "MANUFACTUREID";
        public const string PLANTSERVER = "PLANTSERVER";
        public enum Protocol { HART, Modbus, RS232, RTSACP, Bluetooth, XTERS232OverBluetooth, ModbusOverBluetooth, RTSACPOverBluetooth }
    }
    public partial class DevicePortCommunicationStatus
    {
        public DevicePortCommunicationStatus() { }
        public virtual int ApplicationLocked { get; set; }
        public virtual int Undefined { get; set; }
    }
    public partial class DPIBase : global::System.ComponentModel.INotifyPropertyChanged
    {
        public DPIBase() { }
        public DPIBase(global::DPI.UI.IDPIContainer p0, global::DPI.Localization.IResourceProvider p1) { UnityContainer = p0; ResourceProvider = p1; }
        public virtual event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public virtual global::DPI.Acceleration Acceleration { get; set; }
        public virtual global::DPI.Core.AppConstants AppConstants { get; set; }
        public virtual global::DPI.Core.BadStatusCheckV2 BadStatusCheckV2 { get; set; }
        public virtual global::DPI.Core.BitWise BitWise { get; set; }
        protected virtual void BuildNavigationTree(global::DPI.DTM.Preference preference) { }
        public virtual global::DPI.Core.CommonStringID CommonStringID { get; set; }
        public virtual global::DPI.Network.CommunicationStatus CommunicationStatus { get; set; }
        public virtual global::DPI.Core.CommunicationStatusValues CommunicationStatusValues { get; set; }
        public virtual global::DPI.Core.ConnectionProtocol ConnectionProtocol { get; set; }
        public virtual global::DPI.Core.ConnectionString ConnectionString { get; set; }
        public virtual global::DPI.Core.DatabaseColumn DatabaseColumn { get; set; }
        public virtual global::System.Collections.Generic.List<object> DataSetCollection { get; set; }
        public virtual global::DPI.DeviceUI.DeviceModel DeviceModel { get; set; }
        public virtual global::DPI.Core.DevicePortCommunicationStatus DevicePortCommunicationStatus { get; set; }
        protected virtual void Dispose(bool isDisposable) { }
        public virtual void Dispose() { }
        public virtual global::DPI.Core.EDeviceType eDeviceType { get; set; }
        public virtual global::DPI.Core.Enumerations Enumerations { get; set; }
        public virtual global::DPI.Common.EventCategories EventCategories { get; set; }
        public virtual global::DPI.Core.EventCommands EventCommands { get; set; }
        public virtual global::DPI.Core.FFBasicDefinitions FFBasicDefinitions { get; set; }
        public virtual string FieldName { get; set; }
        public virtual global::DPI.Core.Frequency Frequency { get; set; }
        public virtual global::DPI.Core.GenericDeviceDTM GenericDeviceDTM { get; set; }
        public virtual global::DPI.UI.IControl GetControl(object p0) => default;
        public virtual global::DPI.Util.ObservableCollectionEx<global::DPI.Common.VelledexFieldbusInterfaceSetting> GetVelledexFieldbusPorts() => default;
        public virtual global::DPI.Core.GlobalSetting GlobalSetting { get; set; }
        public virtual global::DPI.Core.HartBasicDefinitions HartBasicDefinitions { get; set; }
        public virtual global::DPI.Core.HistoryTableConstants HistoryTableConstants { get; set; }
        public virtual bool IsSelected { get; set; }
        public virtual global::DPI.Core.JobStatus JobStatus { get; set; }
        public virtual global::DPI.Language Language { get; set; }
        public virtual global::DPI.Core.MeasurementModeStatus MeasurementModeStatus { get; set; }
        public virtual global::DPI.Core.ModBusBasicDefinitions ModBusBasicDefinitions { get; set; }
        public virtual global::DPI.Core.ModeID ModeID { get; set; }
        public virtual global::DPI.Core.Model Model { get; set; }
        public virtual global::DPI.Windows.NetworkTopologyModel NetworkTopologyModel { get; set; }
        public virtual global::DPI.Core.NodeTypes NodeTypes { get; set; }
        public virtual void OnPropertyChanged(string p0) => PropertyChanged?.Invoke(this, new global::System.ComponentModel.PropertyChangedEventArgs(p0));
        public virtual global::DPI.Core.OperationPriority OperationPriority { get; set; }
        public virtual global::DPI.PaperSize PaperSize { get; set; }
        public virtual global::DPI.Core.PartPositionerProtocols PartPositionerProtocols { get; set; }
        public virtual global::DPI.Core.PeripheralConstants PeripheralConstants { get; set; }
        public virtual global::DPI.Core.Priority Priority { get; set; }
        public virtual global::DPI.Core.ProfileTypes ProfileTypes { get; set; }
        public virtual global::DPI.Localization.IResourceProvider ResourceProvider { get; set; }
        public virtual global::DPI.Server Server { get; set; }
        public virtual global::DPI.Core.TableConstants TableConstants { get; set; }
        public virtual global::DPI.Core.TaskClass TaskClass { get; set; }
        public virtual global::DPI.Core.TaskEventSource TaskEventSource { get; set; }
        public virtual global::DPI.UI.IDPIContainer UnityContainer { get; set; }
        public virtual void UpdateDatasetDictionary(object p0, object p1) { }
        public virtual global::DPI.Core.VAControlsConstants VAControlsConstants { get; set; }
        public virtual global::DPI.Core.VAEvents VAEvents { get; set; }
    }
    public partial class EDeviceType
    {
        public EDeviceType() { }
        public virtual int RTS { get; set; }
    }
    public partial class Enumerations
    {
        public Enumerations() { }
        public virtual global::DPI.Data.HartMode HartMode { get; set; }
    }
    public partial class EventCommands
    {
        public EventCommands() { }
        public virtual string ModifyTag { get; set; }
    }
    public partial class FFBasicDefinitions
    {
        public FFBasicDefinitions() { }
        public virtual global::DPI.Core.ControlModes ControlModes { get; set; }
    }
    public partial class Frequency
    {
        public Frequency() { }
        public const int Current = 0;
        public const int Daily = 1;
        public const int Monthly = 2;
        public const int Weekly = 3;
        public const int Yearly = 4;
    }
    public partial class GenericDeviceDTM
    {
        public GenericDeviceDTM() { }
        public virtual void DeserializeNetworkData() { }
        public virtual global::DPI.NavigationData NavigationData { get; set; }
    }
    public partial class GlobalSetting
    {
        public GlobalSetting() { }
        private static readonly global::System.Collections.Generic.Dictionary<object, object> _Settings = new global::System.Collections.Generic.Dictionary<object, object>();
        // A setting read back as it was last set; one never set reads null.
        public static object GetSetting(object p0) { lock (_Settings) return _Settings.TryGetValue(p0, out object value) ? value : null; }
        public static void SetSetting(object p0, object p1) { lock (_Settings) _Settings[p0] = p1; }
    }
    public partial class HartBasicDefinitions
    {
        public HartBasicDefinitions() { }
        public virtual global::DPI.Core.ControlModes ControlModes { get; set; }
        public virtual global::DPI.Core.M2CPControlModes M2CPControlModes { get; set; }
    }
    public partial class HistoryTableConstants
    {
        public HistoryTableConstants() { }
        public virtual object NextTime { get; set; }
        public virtual object Parameters { get; set; }
        public virtual object Status { get; set; }
    }
    public partial class JobStatus
    {
        public JobStatus() { }
        public virtual object READY { get; set; }
        public virtual object SCHEDULED { get; set; }
    }
    public partial class M2CPControlModes
    {
        public M2CPControlModes() { }
        public virtual int Analog_Mode { get; set; }
        public virtual int ManualOverride_Mode { get; set; }
    }
    public partial class MeasurementModeStatus
    {
        public MeasurementModeStatus() { }
        public virtual int Disconnected { get; set; }
    }
    public partial class ModBusBasicDefinitions
    {
        public ModBusBasicDefinitions() { }
        public virtual global::DPI.Core.ControlModes ControlModes { get; set; }
    }
    public partial class ModeID
    {
        public ModeID() { }
        public virtual int HART { get; set; }
        public virtual int MULTIPLEXER { get; set; }
    }
    public partial class Model
    {
        public Model() { }
        public virtual string Description { get; set; }
    }
    public partial class NodeTypes
    {
        public NodeTypes() { }
        public virtual object Database { get; set; }
        public virtual object DatabaseDevice { get; set; }
    }
    public partial class OperationPriority
    {
        public OperationPriority() { }
        public virtual int TwoPass { get; set; }
    }
    public partial class PartPositionerProtocols
    {
        public PartPositionerProtocols() { }
        public virtual int FF { get; set; }
        public virtual int Hart { get; set; }
        public virtual int Modbus494 { get; set; }
        public virtual int ModbusTCP { get; set; }
        public virtual int RTSACPBluetooth { get; set; }
        public virtual int RTSACPUSB { get; set; }
        public virtual int XTERS232 { get; set; }
        public virtual int XTETCP { get; set; }
    }
    public partial class PeripheralConstants
    {
        public PeripheralConstants() { }
        public virtual int CS340_MULTIPLEXER { get; set; }
        public virtual int FF_EXTERNALPORT_MODE { get; set; }
        public virtual int FFPORT_MODE { get; set; }
        public virtual int FFRESOURCE_MODE { get; set; }
        public virtual int FFSNAPON_MODE { get; set; }
        public virtual int HARTCHANNEL_MODE { get; set; }
        public virtual int MODBUS_ASCII_MODE { get; set; }
        public virtual int MODBUS_TCP_MODE { get; set; }
        public virtual int MODBUSDEVICE_MODE { get; set; }
        public virtual int MODEM_MODE { get; set; }
        public virtual int MUX_MODE { get; set; }
        public virtual int RS232COM_MODE { get; set; }
        public virtual int RS232DEVICE_MODE { get; set; }
        public virtual int RTSCONNECTION_MODE { get; set; }
        public virtual int RTSMAIN_MODE { get; set; }
    }
    public partial class Priority
    {
        public Priority() { }
        public virtual int High { get; set; }
    }
    public partial class ProfileTypes
    {
        public ProfileTypes() { }
        public virtual int FullStroke { get; set; }
        public virtual int OpenAndClose { get; set; }
        public virtual int OpenOnly { get; set; }
    }
    public partial class TableConstants
    {
        public TableConstants() { }
        public virtual object SchedulerHistory { get; set; }
        public virtual object SchedulerTask { get; set; }
        public virtual string TagKey { get; set; }
        public virtual object TaskType { get; set; }
    }
    public partial class TaskClass
    {
        public TaskClass() { }
        public virtual object SchedulerHistory { get; set; }
        public virtual global::DPI.Windows.SchedulerTask SchedulerTask { get; set; }
        public virtual object Tag { get; set; }
    }
    public partial class TaskEventSource
    {
        public TaskEventSource() { }
        public virtual int DCMLinkExecutable { get; set; }
    }
    public partial class VAControlsConstants
    {
        public VAControlsConstants() { }
        public virtual global::System.Version OlderCCMIncompatibleVersion { get; set; }
        public virtual global::System.Version OlderLDMRDM1RDM2LanguageIncompatibleVersion { get; set; }
        public virtual global::System.Version PeripheralNotConnectedFWVersion { get; set; }
    }
    public partial class VAEvents
    {
        public VAEvents() { }
        public virtual int FailedtoRunDownloadTask { get; set; }
        public virtual int NoDeviceFound { get; set; }
        public virtual int RetreivedDiagnosticData { get; set; }
        public virtual int RetrievedDeviceConfig { get; set; }
        public virtual int RetrievedDeviceHistogram { get; set; }
        public virtual int ScheduledJobStarted { get; set; }
        public virtual int ScheduledJobStopped { get; set; }
        public virtual int TaskNotSupported { get; set; }
    }
}
