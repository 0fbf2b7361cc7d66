// Stand-in for DPI (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI
{
    public partial class Acceleration
    {
        public Acceleration() { }
        public virtual global::DPI.Util.ObservableCollectionEx<global::DPI.Acceleration> Accelerations(global::DPI.Localization.IResourceProvider p0) => default;
        public virtual int ID { get; set; }
        public virtual string Name { get; set; }
    }
    public enum ActuatorModesEnum { BackupAndRestore, Setup }
    public partial class ApplicationType
    {
        public ApplicationType() { }
        public static object Measurement_Assistant { get; set; }
        public static object Measurement_Assistant_X { get; set; }
        public static object Offline_DTM { get; set; }
        public static object Offline_Measurement_Assistant_X { get; set; }
        public static object Offline_SnapshotTool { get; set; }
        public static object SnapshotTool { get; set; }
        public static object ValveDiagnostics { get; set; }
    }
    public partial class BluetoothRadio
    {
        public BluetoothRadio() { }
        public virtual object LocalAddress { get; set; }
        public virtual global::DPI.RadioMode Mode { get; set; }
        public virtual string Name { get; set; }
        public static global::DPI.BluetoothRadio PrimaryRadio { get; set; }
    }
    public partial class BTFWDEncryption
    {
        public BTFWDEncryption() { }
        public virtual bool IsEncryptionRequired { get; set; }
        public virtual bool IsFWDViaBluetooth { get; set; }
    }
    public partial class ChannelNode : global::DPI.Windows.Node
    {
        public ChannelNode() { }
        public virtual object Value { get; set; }
    }
    public partial class CheckBoxDefinition : global::DPI.Common.ControlDefinition
    {
        public CheckBoxDefinition() { }
        public virtual string DataItem { get; set; }
        public virtual bool Enabled { get; set; }
        public virtual string IncludeIf { get; set; }
        public virtual bool IsDefault { get; set; }
        public virtual string Label { get; set; }
        public virtual string Margin { get; set; }
        public virtual bool Visible { get; set; }
        public virtual int Width { get; set; }
    }
    public partial class CommunicationStatusEnum
    {
        public const int NoCommunication = (int)global::DPI.Network.CommunicationStatus.DeviceNotConnected;
    }
    public partial class CONFIG
    {
        public CONFIG() { }
        public virtual global::System.Collections.Generic.List<global::DPI.CONFIGPARAMETER> PARAMETERS { get; set; }
    }
    public partial class CONFIGPARAMETER
    {
        public CONFIGPARAMETER() { }
        public virtual string Name { get; set; }
        public virtual object Value { get; set; }
    }
    public partial class ControlFactory
    {
        public ControlFactory() { }
        public virtual object CreateControl(object p0, object p1, object p2) => default;
        public virtual object CreateWidget(object p0, global::DPI.Client.ClientFDADevice p1, object p2, object p3) => default;
    }
    public partial class CryptographyHelper
    {
        public CryptographyHelper() { }
        public static string Decrypt(string p0, bool p1) => default;
        public static object Encrypt(string p0, bool p1) => default;
    }
    public partial class DataSourceDefinition
    {
        public DataSourceDefinition() { }
        public virtual string ConfigurationPath { get; set; }
        public virtual object Type { get; set; }
    }
    public partial class DeviceDataDefinition
    {
        public DeviceDataDefinition() { }
        public virtual global::DPI.DataSourceDefinition GetDataSource(object p0) => default;
    }
    public partial class DIScheduleNode
    {
        public DIScheduleNode() { }
    }
    public enum DPITaskStatus { Aborted, Cancelled, Complete, Completed, Default, Ended, Error, New, None, Starting, Success }
    public partial class EMailSetting
    {
        public EMailSetting() { }
        public virtual string Password { get; set; }
        public virtual string Protocol { get; set; }
        public virtual int Server { get; set; }
        public virtual string UserID { get; set; }
    }
    public partial class ErrorMessageConstants
    {
        public ErrorMessageConstants() { }
        public static string ApplicationTitle { get; set; }
        public static string FirmwareFileIsMissing { get; set; }
        public static string InvalidFileSelected { get; set; }
        public static string InvalidLangFile { get; set; }
        public static string LanguageFileIsNotSelected { get; set; }
        public static string LDMReadFail { get; set; }
        public static string ProblemWithHexFile { get; set; }
        public static string SelectsFWFiles { get; set; }
        public static string UnexpectedError { get; set; }
    }
    public static partial class EventConstants
    {
        public const string UpdateFWDStatusLogEvent = "UpdateFWDStatusLogEvent";
        public const string UpdateFWDProgressValueEvent = "UpdateFWDProgressValueEvent";
    }
    public partial class ExportMapTaskDefinition : global::DPI.Configuration.ConfigurationElement
    {
        public ExportMapTaskDefinition() { }
    }
    public enum FDTUserLevel { Undefined, AllUsersOperator, Supervisor }
    public partial class FeatureManager
    {
        public FeatureManager() { }
        public static void Clear() { }
    }
    public partial class FieldOutputNode
    {
        public FieldOutputNode() { }
    }
    public partial class FirmwareFileProperties
    {
        public FirmwareFileProperties() { }
        public virtual global::DPI.HeaderProperties HeaderProperties { get; set; }
    }
    public partial class FWDResponseResult
    {
        public FWDResponseResult() { }
        public virtual byte[] ApplicationBuildDate { get; set; }
        public virtual byte[] ApplicationBuildTime { get; set; }
        public virtual object ApplicationComputedCRC { get; set; }
        public virtual object ApplicationHeaderCRC { get; set; }
        public virtual byte[] BootloaderBuildDate { get; set; }
        public virtual byte[] BootloaderBuildTime { get; set; }
        public virtual object BootloaderComputedCRC { get; set; }
        public virtual object BootloaderHeaderCRC { get; set; }
        public virtual object ComputedCRC { get; set; }
        public virtual int FinalAddress { get; set; }
        public virtual object FrameCRC { get; set; }
        public virtual int LoadBlockStatus { get; set; }
        public virtual int MessageID { get; set; }
        public virtual int ModeStatus { get; set; }
        public virtual int NextAddress { get; set; }
        public virtual int PreviousAddress { get; set; }
    }
    public partial class GaugeControlDefinition : global::DPI.Common.ControlDefinition
    {
        public GaugeControlDefinition() { }
        public virtual string DisableNote { get; set; }
        public virtual bool Enabled { get; set; }
        public virtual string Margin { get; set; }
        public virtual int Radius { get; set; }
        public virtual string RangeDependantEnumItem { get; set; }
        public virtual int RangeIndicatorRadius { get; set; }
        public virtual int ScaleLabelRadius { get; set; }
        public virtual int ScaleRadius { get; set; }
    }
    public partial class GeneralSetting
    {
        public GeneralSetting() { }
        public virtual bool IsDigitalIndicator { get; set; }
        public virtual bool IsRawValueInPositionDial { get; set; }
        public virtual bool IsRDMSlaveInBackground { get; set; }
        public virtual bool IsTemperatureinDegFahrenheit { get; set; }
        public virtual string RememberedFilePath { get; set; }
        public virtual bool ShowNetworkTreeCollapsedOnStartup { get; set; }
        public virtual bool ShowOnlyDeviceSupportedByEIMlink { get; set; }
    }
    public partial class HeaderProperties
    {
        public HeaderProperties() { }
        public virtual string FWHardwareType { get; set; }
    }
    public partial interface IElementDefinition
    {
        string AlarmCategory { get; }
        string AlertMessage { get; }
        string Background { get; }
        string ChildAlarms { get; }
        global::System.Collections.Generic.List<global::DPI.Common.StackLayoutDefinition> Children { get; }
        int CurveID { get; set; }
        string DataType { get; }
        string DefaultValue { get; }
        string DependentAlarmItem { get; }
        bool Enabled { get; }
        string FormatString { get; }
        string Formatter { get; }
        int Height { get; }
        string IncludeIf { get; }
        bool IsDataSetAvailable { get; }
        bool IsEnumTextControl { get; set; }
        bool IsRevisionVariable { get; }
        bool IsTabHeader { get; }
        string Label { get; }
        string Margin { get; }
        string Maximum { get; set; }
        int MaxLength { get; set; }
        int MaxWidth { get; }
        string Minimum { get; set; }
        int MinWidth { get; }
        string ModbusEnumFor { get; }
        string Name { get; set; }
        string NavigationWidget { get; }
        string ParentAlarm { get; }
        string ParentName { get; }
        string ReportKey { get; }
        string ReportLabel { get; }
        string Status { get; }
        string TableColumnName { get; }
        string TableName { get; }
        string ToolTip { get; }
        short TorqueType { get; }
        object TypeOf { get; }
        string Unit { get; }
        bool Visible { get; }
        int Width { get; }
        string WidthType { get; }
    }
    public partial interface IHasChildrenDefinition
    {
        global::System.Collections.Generic.List<object> Children { get; }
    }
    public partial interface IHasLabelDefinition
    {
        string Label { get; }
    }
    public partial interface IHasNameDefinition
    {
        string Name { get; }
    }
    public partial class ImageDefinition : global::DPI.Common.ControlDefinition
    {
        public ImageDefinition() { }
        public virtual string Halign { get; set; }
        public virtual int Height { get; set; }
        public virtual string ImageSource { get; set; }
        public virtual string Margin { get; set; }
        public virtual string Name { get; set; }
        public virtual string Valign { get; set; }
        public virtual string Value { get; set; }
        public virtual int Width { get; set; }
    }
    public partial class ImageStateDefinition
    {
        public ImageStateDefinition() { }
        public virtual bool AutoUpdate { get; set; }
        public virtual global::System.Collections.Generic.List<object> Children { get; set; }
        public virtual string DefaultState { get; set; }
        public virtual bool Enabled { get; set; }
        public virtual string IncludeIf { get; set; }
        public virtual int Width { get; set; }
    }
    public partial class InformationMessageConstants
    {
        public InformationMessageConstants() { }
        public static string DownloadComplete { get; set; }
        public static string FirmwareUpgradedSuccessfully { get; set; }
        public static string LDMLangUpgradeSuccess { get; set; }
        public static string LDMReadSuccess { get; set; }
        public static string LDMUpgradeSuccessNotLang { get; set; }
    }
    // Port modes, compared with a node's int Mode (values are the stand-in's positions).
    public static partial class InterfaceMode { public const int RDM = 0; }
    public static partial class IOPortConnectionType { public const int HartIP = 0; public const int BluetoothHART = 1; }
    public partial class IOPortNode : global::DPI.Windows.Node
    {
        public IOPortNode() { }
        public virtual void AddChild(global::DPI.Windows.IOPeriPheralNode p0) { Childrens = global::DPI.Windows.NodeChildren.Add(Childrens, p0, this); }
    }
    public partial interface IPreferenceSettings
    {
        global::DPI.Data.Preference GetPreferenceSetting();
    }
    public delegate void ItemValueResultUpdateDelegate(global::DPI.Data.ItemValueResult[] itemValueResults);
    public partial class Language
    {
        public Language() { }
        public virtual string Code { get; set; }
        public virtual void Dispose() { }
        public virtual global::DPI.Util.ObservableCollectionEx<global::DPI.Language> Languages() => default;
    }
    public partial class Log : global::PRINENOR.Log
    {
        public Log() { }
        public static void AuditLog(string p0, string p1, string p2, object p3) { }
        public static void Debug(object p0) { }
        public static void Error(int p0, string p1, string p2) { }
        public static void Error(object p0) { }
        public static void ErrorException(int p0, string p1, object p2, object p3) { }
        public static void ErrorException(object p0, object p1) { }
        public static void ErrorException(int p0, string p1, string p2, global::System.Exception p3, object p4) { }
        public static void Fatal(int p0, string p1, string p2) { }
        public static void Info(object p0) { }
        public static void Info(int p0, string p1, object p2) { }
        public static void WriteMessage(int p0, string p1, string p2) { }
    }
    public partial class ModbusRegisterRangeDefinition : global::DPI.Configuration.ConfigurationElement
    {
        public ModbusRegisterRangeDefinition() { }
        public virtual int EndAddress { get; set; }
        public virtual int StartAddress { get; set; }
    }
    public partial class ModelPort
    {
        public ModelPort() { }
        public virtual global::DPI.Core.Model Model { get; set; }
        public virtual string Name { get; set; }
    }
    public partial class NavigationData
    {
        public NavigationData() { }
        public virtual global::System.Collections.Generic.List<global::DPI.DTM.ComDTM> ComDTMCollection { get; set; }
    }
    public enum NodeMode { MODBUSSERIALRTU, BLUETOOTHSERIAL, BLUETOOTHSERIALRTUSLAVE, RTSACPSERIALBLUETOOTH, RS232SERIAL, RTSACPSERIAL, MODBUSSERIALRTUSLAVE }
    public partial class OperationStatus
    {
        public OperationStatus() { }
        public virtual object StatusCode { get; set; }
    }
    public partial class PaperSize
    {
        public PaperSize() { }
        public virtual void Dispose() { }
        public virtual int ID { get; set; }
        public virtual global::DPI.Util.ObservableCollectionEx<global::DPI.PaperSize> PaperSizes(global::DPI.Localization.IResourceProvider p0) => default;
    }
    public partial class ParameterCategory
    {
        public ParameterCategory() { }
        public virtual string ActionName { get; set; }
        public virtual string ActivatedBy { get; set; }
        public virtual string Label { get; set; }
        public virtual string MenuCategory { get; set; }
        public virtual string Name { get; set; }
        public virtual ushort RegisterNumber { get; set; }
        public virtual string WriteCommand { get; set; }
    }
    public partial class ParameterInfoDefinition : global::DPI.Configuration.ConfigurationElement
    {
        public ParameterInfoDefinition() { }
        public virtual string CommandName { get; set; }
    }
    public enum ProcessingMode { Local }
    public enum ProcessVariableResourceStrings { Active }
    public enum ProcessVariables { PSTStartStatus, FSTStartStatus }
    public partial class RadioMode
    {
        public RadioMode() { }
    }
    public partial class RangeControlDefinition
    {
        public RangeControlDefinition() { }
        public virtual string Name { get; set; }
    }
    public partial class RegisterMapping
    {
        public RegisterMapping() { }
        public virtual global::System.Collections.Generic.List<global::DPI.Application.RegisterCommand> Commands { get; set; }
        public virtual global::System.Collections.Generic.List<global::DPI.ParameterCategory> ParameterCategories { get; set; }
        public virtual global::System.Collections.Generic.List<global::DPI.Application.RegisterCommand> Parameters { get; set; }
    }
    public partial class ReportSetting
    {
        public ReportSetting() { }
        public virtual string DefalutPath { get; set; }
        public virtual int PaperSize { get; set; }
        public virtual int Type { get; set; }
    }
    public partial class Server
    {
        public Server() { }
        public virtual void Connect(string p0) { }
        public virtual global::DPI.Common.NamedProperties ConnectionProperties { get; set; }
        public virtual void Disconnect() { }
        public virtual void Dispose() { }
        public virtual int ID { get; set; }
        public virtual global::DPI.Util.ObservableCollectionEx<global::DPI.Server> Servers() => default;
    }
    public partial class ServerStatus
    {
        public ServerStatus() { }
    }
    public enum SoftwareVersionId { XTE, ICON, ICON2000Starter, EFSStarter, F01Starter, XTERS232Starter, ICON3000Starter, XTERS232Pro, ICON3000Pro, EFSPro, F01Pro }
    public partial class SubscribeItemDefination
    {
        public SubscribeItemDefination() { }
        public virtual string IncludeIf { get; set; }
        public virtual string Label { get; set; }
        public virtual string Name { get; set; }
    }
    public partial class SubscriptionDefinition
    {
        public SubscriptionDefinition() { }
        public virtual global::System.Collections.Generic.List<global::PRINENOR.IConfigurationElement> Children { get; set; }
        public virtual bool IsSNAPON { get; set; }
        public virtual object Priority { get; set; }
        public virtual object PublishingInterval { get; set; }
        public virtual object UpdateOnce { get; set; }
    }
    public partial class TabBodyDefinition
    {
        public TabBodyDefinition() { }
        public virtual global::System.Collections.Generic.List<global::DPI.Common.ControlDefinition> Children { get; set; }
    }
    public partial class UpdaterView
    {
        public UpdaterView() { }
        public UpdaterView(global::DPI.UI.IDPIContainer p0) { }
        public virtual void PerformOfflineDownload() { }
        public virtual global::System.Windows.MessageBoxResult Show_UpdaterMessage(bool p0, string p1, string p2, object p3) => default;
    }
    public delegate void ValueChangeDelegate(string name, object value);
    public partial class VAStaticTabControlLayout
    {
        public VAStaticTabControlLayout() { }
        public virtual void GetAndUpdateTabItemHeaderColor(string p0) { }
        public virtual void SetAllTabItemHeaderColor(bool p0) { }
    }
    public partial class WaveTextDefinition : global::DPI.Common.ControlDefinition
    {
        public WaveTextDefinition() { }
    }
    public enum WidgetConstants { TagKey, IsCancelClicked }
    public partial class WidgetResourceStrings
    {
        public WidgetResourceStrings() { }
        public static string ApplicationTitle { get; set; }
        public static string Configuration { get; set; }
        public static string ConfigurationNotMatchInstrument { get; set; }
        public static string DatasetSavedMessage { get; set; }
        public static string DCMlinkIsBusyProcessingPreviousRequest { get; set; }
        public static string DeleteDatasetConfirmMsg { get; set; }
        public static string SelfCalibrationFailSetupModeOn { get; set; }
        public static string SelfCalibrationPreConditionNotMetReason { get; set; }
        public static string SelfCalibrationPressureLoadingNotSuccessfully { get; set; }
        public static string TestPassed { get; set; }
        public static string TorqueArchivedNotSuccessfully { get; set; }
        public static string TorqueArchivedSuccessfully { get; set; }
        public static string ValidateConditionsToExecuteSelfCalibration { get; set; }
    }
    public enum WidgetSubscriptions { SelfCalibrationShortSubscription, ActiveAlarmsWSSubscription }
    public partial class WorkAreaResourceStrings
    {
        public WorkAreaResourceStrings() { }
        public static string CarriageReturnPlusNewline { get; set; }
        public static global::DPI.WorkAreaResourceStrings ExceptionWhileFetchingActiveAlarms { get; set; }
    }
    public enum XTERS232ActuatorMode { SetupMode }
}
