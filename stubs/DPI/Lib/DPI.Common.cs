// Stand-in for DPI.Common (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.Common
{
    public partial class ActuatorInfoData
    {
        /// <summary>
        /// Declares the DPI.Common types the calling code compiles against. Most are plain
        /// auto-properties with empty constructors and methods that do nothing or return default,
        /// so queries answer null, zero, false or an empty result. DeviceIdentity keeps its
        /// identity strings in the dictionary it inherits from NamedProperties. Split fills one
        /// from semicolon-separated pairs, skipping any pair without a key before its '='.
        /// GetValueAsString and the indexer give null for an absent key. ControlDefinition,
        /// EnumerationDefinition and TabItemDefinition find children by name through
        /// ElementLookup.ByName. StatusCode reduces a status, uint, int or Read to one uint for
        /// IsError and IsGood, and DeviceWidgetWindow passes its Closing and Closed events to its
        /// overridable handlers.
        /// </summary>
        public ActuatorInfoData() { }
        public virtual string _Tag { get; set; }
        public virtual int ActuatorModel { get; set; }
        public virtual void Dispose() { }
        public virtual string Tag { get; set; }
    }
    public partial class AdvancedBlockDefinition : global::DPI.Common.ControlDefinition
    {
        public AdvancedBlockDefinition() { }
        public virtual object Action { get; set; }
        public virtual string ActionType { get; set; }
        public virtual string ActualMode { get; set; }
        public virtual string FoundTargetMode { get; set; }
        public virtual bool IsContainsBlockButton { get; set; }
        public virtual bool IsHeaderVisibility { get; set; }
        public virtual string NormalMode { get; set; }
        public virtual string ParameterWidgetName { get; set; }
        public virtual string PermitedMode { get; set; }
        public virtual string TargetMode { get; set; }
    }
    public partial class AMSChannelMaster : global::DPI.Common.IAMSChannel
    {
        public AMSChannelMaster() { }
        public virtual void Connect(string p0) { }
    }
    public partial class AMSDevice
    {
        public AMSDevice() { }
        public virtual string AMSId { get; set; }
        public virtual string AMSTag { get; set; }
        public virtual string AMSPath { get; set; }
        public virtual string ConnectionState { get; set; }
        public virtual string NetworkKEYREF { get; set; }
        public virtual string TypeKEYREF { get; set; }
    }
    public partial class AMSDeviceType
    {
        public AMSDeviceType() { }
        public virtual string DevTypeCode { get; set; }
        public virtual string KEY { get; set; }
        public virtual string Manufacturer { get; set; }
        public virtual string MfrId { get; set; }
        public virtual string Protocol { get; set; }
    }
    public partial class AMSNetworkTopology
    {
        public AMSNetworkTopology() { }
        public virtual global::DPI.Common.AMSDevices Devices { get; set; }
        public virtual global::DPI.Common.DeviceTypes DeviceTypes { get; set; }
        public virtual string MaxVersion { get; set; }
        public virtual string MinVersion { get; set; }
        public virtual global::DPI.Common.PhysicalNetworks PhysicalNetworks { get; set; }
        public virtual string PlantServer { get; set; }
        public virtual object SelectedTag { get; set; }
    }
    public partial class AppOperations
    {
        public AppOperations() { }
        public virtual object ExportConfigrationOperation { get; set; }
        public virtual object ExportXTERS232ConfigrationOperation { get; set; }
        public static object LoadMaxTorqueProfile { get; set; }
        public virtual object ResetDatasetOperation { get; set; }
    }
    public partial class AuditLogItem
    {
        public AuditLogItem() { }
        public virtual string Date { get; set; }
        public virtual string Event { get; set; }
        public virtual string EventCategory { get; set; }
        public virtual string Tag { get; set; }
        public virtual string User { get; set; }
    }
    public partial class BluetoothSetting
    {
        public BluetoothSetting() { }
        public virtual string BaudRate { get; set; }
        public virtual object BT_DeviceAddress { get; set; }
        public virtual object BT_Name { get; set; }
        public virtual object ComPort { get; set; }
        public virtual string DataBit { get; set; }
        public virtual string Delay { get; set; }
        public virtual object ID { get; set; }
        public virtual bool IsEnable { get; set; }
        public virtual int Mode { get; set; }
        public virtual string Parity { get; set; }
        public virtual string StopBit { get; set; }
    }
    public partial class BluetoothType
    {
        public BluetoothType() { }
    }
    public partial class ButtonDefinition
    {
        public ButtonDefinition() { }
        public virtual string Action { get; set; }
        public virtual string ActionType { get; set; }
        public virtual string AlertMessage { get; set; }
        public virtual bool Enabled { get; set; }
        public virtual int Height { get; set; }
        public virtual string HorizontalAlignment { get; set; }
        public virtual bool IsDefault { get; set; }
        public virtual string Margin { get; set; }
        public virtual int MinWidth { get; set; }
        public virtual string Name { get; set; }
        public virtual string Style { get; set; }
        public virtual bool Visible { get; set; }
        public virtual int Width { get; set; }
        public virtual string WidthType { get; set; }
    }
    public partial class ChannelDefinition
    {
        public ChannelDefinition() { }
        public virtual string DeviceFinderDataSourceConfigurationPath { get; set; }
    }
    public partial class ChannelFactory
    {
        public ChannelFactory() { }
        public static global::DPI.Common.IDataSourceConnector GetDeviceConnector(global::DPI.Common.NamedProperties p0) => default;
    }
    public partial class ChartItemDefinition : global::DPI.Common.ControlDefinition
    {
        public ChartItemDefinition() { }
        public virtual double AxisTickMax { get; set; }
        public virtual double AxisTickMin { get; set; }
        public virtual object DataItem { get; set; }
        public virtual string IncludeIf { get; set; }
        public virtual string Label { get; set; }
        public virtual double LineThicknessMax { get; set; }
        public virtual double LineThicknessMin { get; set; }
        public virtual int MaximumScaleMaxValue { get; set; }
        public virtual int MaximumScaleMinValue { get; set; }
        public virtual int MinimumScaleMaxValue { get; set; }
        public virtual int MinimumScaleMinValue { get; set; }
        public virtual int MinorTicksPerMajorMax { get; set; }
        public virtual int MinorTicksPerMajorMin { get; set; }
        public virtual string Name { get; set; }
        public virtual string OverlayLineColor { get; set; }
        public virtual string RangeDependantEnumItem { get; set; }
    }
    public partial class ClientDeviceDefinition
    {
        public ClientDeviceDefinition() { }
        public virtual string ConfigurationPath { get; set; }
        public virtual string ConfigurationType { get; set; }
        public virtual string Type { get; set; }
    }
    public partial class ColorStateControlDefinition
    {
        public ColorStateControlDefinition() { }
    }
    public partial class CommonConstants
    {
        public CommonConstants() { }
        public static string AppTitle { get; set; }
        public static string ClickToOFF { get; set; }
        public static string ClickToON { get; set; }
        public static string CloseOFF { get; set; }
        public static string CloseON { get; set; }
        public static string COMDTMUserLevel { get; set; }
        public static string Configuration { get; set; }
        public static string DatasetSavedMessage { get; set; }
        public static string DetailedSetupWidget { get; set; }
        public static string FactorySettingWidget { get; set; }
        public static string GraphLayout { get; set; }
        public static string ICON3000 { get; set; }
        public static string IsServiceNotRunning { get; set; }
        public static string IsServiceRunning { get; set; }
        public static string NotesView { get; set; }
        public static string OnDeviceLoadedUpdateEvent { get; set; }
        public static string OnMonitoringStatusUpdateEvent { get; set; }
        public static string OpenOFF { get; set; }
        public static string OpenON { get; set; }
        public static string SaveDataSetOperation { get; set; }
        public static string VA_EnablePositionerMode { get; set; }
        public static string VA_InterlockCloseCommand { get; set; }
        public static string VA_InterlockOpenCommand { get; set; }
        public static string VA_InterlockStatus { get; set; }
        public static string VA_PositionerOnOff { get; set; }
        public static string XTC_PROPERTY_SOFTWAREVERSIONID { get; set; }
        public static string XTE3000 { get; set; }
    }
    public partial class ConnectionStatus
    {
        public const int Read = (int)global::DPI.Network.CommunicationStatus.Active;
    }
    public partial class ControlDefinition : global::DPI.Common.ElementDefinition, global::PRINENOR.IConfigurationElement
    {
        public ControlDefinition() { }
        public virtual bool IsCollapsed { get; set; }
        public virtual string Action { get; set; }
        public virtual string ActionType { get; set; }
        public virtual string AlertMessage { get; set; }
        public virtual bool AutoUpdate { get; set; }
        public virtual string Background { get; set; }
        public virtual global::DPI.Configuration.ReadOnlyObservableConfigurationElementCollection Children { get; set; }
        public virtual object DataItem { get; set; }
        public virtual object DataType { get; set; }
        public virtual string DefaultUnit { get; set; }
        public virtual string DefaultValue { get; set; }
        public virtual string Delimiter { get; set; }
        public virtual string Description { get; set; }
        public virtual void Dispose() { }
        public virtual bool Enabled { get; set; }
        public virtual string Foreground { get; set; }
        public virtual string Formatter { get; set; }
        public virtual object GetElement(string p0) => global::DPI.ElementLookup.ByName(Children, p0);
        public virtual string IncludeIf { get; set; }
        public virtual bool IsDateEditable { get; set; }
        public virtual bool IsDefault { get; set; }
        public virtual string Label { get; set; }
        public virtual int LabelWidth { get; set; }
        public virtual string Margin { get; set; }
        public virtual int MaxLength { get; set; }
        public virtual string ModbusEnumFor { get; set; }
        public virtual string Name { get; set; }
        public virtual bool NavigationEvent { get; set; }
        public virtual global::PRINENOR.IConfigurationElement Parent { get; set; }
        public virtual string ParentName { get; set; }
        public virtual string PreCondition { get; set; }
        public virtual string PrefixLabel { get; set; }
        public virtual string RangeDependantEnumItem { get; set; }
        public virtual string ReportKey { get; set; }
        public virtual string ReportLabel { get; set; }
        public virtual bool ShowUnit { get; set; }
        public virtual int TabIndent { get; set; }
        public virtual string TextAlignment { get; set; }
        public virtual string Type { get; set; }
        public virtual object TypeOf { get; set; }
        // The operations read a control's value as text (file names, page names, load modes).
        public virtual string Value { get; set; }
        object global::PRINENOR.IConfigurationElement.Value => Value;
        public virtual string VerticalAlignment { get; set; }
        public virtual bool Visible { get; set; }
        public virtual int Width { get; set; }
    }
    public partial class CurrentApplicationType
    {
        public CurrentApplicationType() { }
        public static bool ISDTM { get; set; }
        public static bool ISSNAPON { get; set; }
    }
    public partial class DashBoardControlGroupDefinition
    {
        public DashBoardControlGroupDefinition() { }
        public virtual global::System.Collections.Generic.List<global::DPI.Network.DashBoardControlDefinition> GetChildren() => default;
    }
    public partial class DeviceDefinition : global::DPI.DeviceDataDefinition
    {
        public DeviceDefinition() { }
        public virtual global::DPI.Common.ClientDeviceDefinition ClientDeviceDefinition { get; set; }
        public virtual string DeviceCode { get; set; }
        public virtual global::DPI.Common.DeviceRegistryMappingDefinition DeviceRegistryMappingDefinition { get; set; }
        public virtual global::DPI.DataSourceDefinition GetDataSource(object p0) => default;
        public virtual global::DPI.Client.ReportTemplateDefinition GetReportTemplate(object p0) => default;
        public virtual global::DPI.Common.UIDeviceDefinition UIDeviceDefinition { get; set; }
    }
    public partial class DeviceIdentifierList : global::System.Collections.Generic.List<global::DPI.Common.DeviceIdentity>
    {
        public DeviceIdentifierList() { }
    }
    public partial class DeviceIdentity : global::DPI.Common.NamedProperties
    {
        public DeviceIdentity() { }
        public DeviceIdentity(object p0) { if (p0 is global::System.Collections.Generic.IDictionary<string, string> d) foreach (var kv in d) base[kv.Key] = kv.Value; }
        public virtual string ActuatorNumber { get; set; }
        public virtual string ActuatorType { get; set; }
        public virtual int Address { get; set; }
        public virtual bool BluetoothCOMPort { get; set; }
        public virtual int COMDTMUserLevel { get; set; }
        public virtual string CommunicationReference { get; set; }
        // The typed properties are the named properties of the same key (the code reads both); an unset one reads null.
        public virtual string ConnectionType { get => GetValueAsString("CONNECTIONTYPE"); set => this["CONNECTIONTYPE"] = value; }
        public virtual string ControlNumber { get; set; }
        public virtual int DeviceCode { get; set; }
        public virtual object DeviceID { get; set; }
        public virtual string DeviceModel { get => GetValueAsString("DeviceModel"); set => this["DeviceModel"] = value; }
        public virtual string DeviceName { get => GetValueAsString("DEVICENAME"); set => this["DEVICENAME"] = value; }
        public virtual string DeviceTag { get => GetValueAsString("DEVICETAG"); set => this["DEVICETAG"] = value; }
        public virtual int DeviceTypeCode { get; set; }
        public virtual int DevRevision { get; set; }
        public virtual string DisplayLogikBasisFirmwareNumber { get; set; }
        public virtual string DisplaySerialNumber { get; set; }
        public virtual object FFDeviceID { get; set; }
        public virtual object HartDeviceID { get; set; }
        public virtual string HARTUNIQUEID { get; set; }
        public virtual bool IsSupported { get; set; }
        public virtual int ManufacturerID { get; set; }
        public virtual string ModbusSlaveAddress { get => GetValueAsString("MODBUSSLAVEADDRESS"); set => this["MODBUSSLAVEADDRESS"] = value; }
        public virtual int MuxAddress { get; set; }
        public virtual int MuxManufacturerID { get; set; }
        public virtual string ParameterSetVersion { get => GetValueAsString("PARAMETERSETVERSION"); set => this["PARAMETERSETVERSION"] = value; }
        public virtual string PlantServer { get; set; }
        public virtual int PollingAddress { get; set; }
        public virtual string Port { get => GetValueAsString("PORT"); set => this["PORT"] = value; }
        public virtual string ProtocolType { get => GetValueAsString("PROTOCOLTYPE"); set => this["PROTOCOLTYPE"] = value; }
        public virtual string SerialNumber { get; set; }
        public virtual int SoftwareRevision { get; set; }
        // An identity written as "KEY=VALUE;KEY=VALUE" read back into its named properties.
        public static global::DPI.Common.DeviceIdentity Split(string p0)
        {
            var identity = new global::DPI.Common.DeviceIdentity();
            foreach (string pair in (p0 ?? string.Empty).Split(new[] { ';' }, global::System.StringSplitOptions.RemoveEmptyEntries))
            {
                int at = pair.IndexOf('=');
                if (at > 0) identity[pair.Substring(0, at).Trim()] = pair.Substring(at + 1).Trim();
            }
            return identity;
        }
        public virtual string this[string p0] { get => TryGetValue(p0, out string v) ? v : null; set => base[p0] = value; }
        public virtual global::System.Guid UID { get; set; }
        public virtual int UserLevel { get; set; }
        public virtual string UserName { get; set; }
    }
    public partial class DeviceInformationDefinition
    {
        public DeviceInformationDefinition() { }
        public virtual string Name { get; set; }
    }
    public partial class DeviceModels
    {
        public DeviceModels() { }
        public static object EFS { get; set; }
        public static object F01 { get; set; }
        public static object ICON2000 { get; set; }
        public static object ICON3000 { get; set; }
        public static object M2CP { get; set; }
        public static object Model500 { get; set; }
        public static object TEC2 { get; set; }
        public static object XTE3000 { get; set; }
    }
    public partial class DeviceRegistry
    {
        public DeviceRegistry() { }
        public static global::DPI.Configuration.Configuration Configuration { get; set; }
    }
    public partial class DeviceRegistryMappingDefinition
    {
        public DeviceRegistryMappingDefinition() { }
        public virtual string ConfigurationPath { get; set; }
        public virtual string RegisterMapingFileName { get; set; }
        public virtual string RegisterMapingSchemaFileName { get; set; }
    }
    public enum DeviceTag { BHMDeviceTag, Dataable, Database, DataBase, DBDevice, Device, Field, Hardware, Live, MeterArray, None, REGISTERED, SNAPON, SNAPONHANTTORCH, SNAPONLIVE, SNAPONOFFLINE, Tag, Untagged, DeviceTag, FIELDBUS, DB, ManageDevice, NON_VALID }
    public partial class AMSDevices
    {
        public AMSDevices() { }
        public virtual global::System.Collections.Generic.List<global::DPI.Common.AMSDevice> Device { get; set; }
    }
    public partial class DeviceTypes
    {
        public DeviceTypes() { }
        public virtual global::System.Collections.Generic.List<global::DPI.Common.AMSDeviceType> DeviceType { get; set; }
    }
    // The window a widget pops up in: it holds its container, device and widget, and hands its closing and closed to WindowClosing/WindowClosed.
    public partial class DeviceWidgetWindow : global::System.Windows.Window
    {
        public DeviceWidgetWindow() { Closing += (s, e) => WindowClosing(s, e); Closed += (s, e) => WindowClosed(s, e); }
        public DeviceWidgetWindow(global::DPI.UI.IDPIContainer p0) : this() { UnityContainer = p0; }
        public virtual global::DPI.Common.DynamicWidget _Widget { get; set; }
        public virtual global::DPI.Network.IDevice Device { get; set; }
        protected virtual void Dispose(bool isDisposable) { }
        public virtual void Dispose() { Dispose(true); }
        public virtual bool IsClosed { get; set; }
        public virtual global::DPI.UI.IDPIContainer UnityContainer { get; set; }
        public virtual global::DPI.Common.WidgetDefinition WidgetDefinition { get; set; }
        public virtual void WindowClosed(object sender, global::System.EventArgs e) { }
        public virtual void WindowClosing(object sender, global::System.ComponentModel.CancelEventArgs e) { }
    }
    public partial class DiagnosticInfo : global::DPI.OperationStatus
    {
        public DiagnosticInfo() { }
        public DiagnosticInfo(object p0) { StatusCode = p0 as global::DPI.Common.StatusCode; }
        public virtual string AdditionalInfo { get; set; }
        public virtual object Data { get; set; }
        public virtual global::DPI.Common.StatusCode StatusCode { get; set; }
    }
    public partial class DiagnosticInfoCollection : global::DPI.Common.DiagnosticInfo
    {
        public DiagnosticInfoCollection() { }
        public virtual int Count { get; set; }
        public virtual global::DPI.Common.DiagnosticInfo FirstOrDefault() => default;
    }
    public partial class DockLayoutDefinition
    {
        public DockLayoutDefinition() { }
        public virtual object GetElement(object p0) => default;
    }
    public partial class DynamicWidget : global::DPI.Controls.WidgetControl
    {
        public DynamicWidget() { }
        public virtual bool IsReadOnce { get; set; }
        public virtual void Close() { }
    }
    public partial class ElementDefinition
    {
        public ElementDefinition() { }
        public virtual string BackColor { get; set; }
        public virtual double DefaultAxisTickSpace { get; set; }
        public virtual double DefaultLineThickness { get; set; }
        public virtual string DefaultMaximum { get; set; }
        public virtual string DefaultMinimum { get; set; }
        public virtual int DefaultMinorTicksPerMajor { get; set; }
        public virtual string Label { get; set; }
        public virtual string LineColor { get; set; }
        public virtual string Name { get; set; }
    }
    public partial class EmersonFieldbusInterfaceSetting
    {
        public EmersonFieldbusInterfaceSetting() { }
    }
    public partial class EnumerationDefinition
    {
        public EnumerationDefinition() { }
        public virtual global::System.Collections.Generic.List<global::PRINENOR.IConfigurationElement> Children { get; set; }
        public virtual object GetElement(object p0) => global::DPI.ElementLookup.ByName(Children, p0);
        public virtual string Name { get; set; }
    }
    public partial class EnumItemDefinition
    {
        public EnumItemDefinition() { }
        public virtual string AlertMessage { get; set; }
        public virtual string ImagePath { get; set; }
        public virtual string IncludeIf { get; set; }
        public virtual string Label { get; set; }
        public virtual int MaxLength { get; set; }
        public virtual int MaxValue { get; set; }
        public virtual short MinValue { get; set; }
        public virtual string ModbusValue { get; set; }
        public virtual string Name { get; set; }
        public virtual string PrefixLabel { get; set; }
        public virtual string ToolTip { get; set; }
        public virtual string Value { get; set; }
    }
    public enum EventCategories { None, UserEvents, System, Configuration, CategoryConfigurationChanges, Application, Administration, ActionsTriggered, Settings, ConfigurationEvent, Information, Null }
    public partial class ExpanderLayout : global::System.Windows.Controls.Expander
    {
        public ExpanderLayout() { }
    }
    public partial class FieldBusNICardSetting
    {
        public FieldBusNICardSetting() { }
        public virtual string ID { get; set; }
        public virtual bool NICardEnabled { get; set; }
        public virtual global::DPI.Data.State State { get; set; }
    }
    public partial class GraphControlDefinition : global::DPI.Common.ControlDefinition
    {
        public GraphControlDefinition() { }
        public virtual global::System.Collections.Generic.List<global::DPI.Common.ChartItemDefinition> Children { get; set; }
        public virtual string Maximum { get; set; }
        public virtual string Minimum { get; set; }
        public virtual void RemoveElement(object p0) { Children?.Remove(p0 as global::DPI.Common.ChartItemDefinition); }
    }
    public partial class GroupLayoutDefinition : global::DPI.Common.ControlDefinition
    {
        public GroupLayoutDefinition() { }
        public virtual global::System.Collections.Generic.List<global::DPI.Common.ControlDefinition> Children { get; set; }
        public virtual string IncludeIf { get; set; }
        public virtual string Name { get; set; }
    }
    public partial class HostNode
    {
        public HostNode() { }
        public virtual global::System.Collections.Generic.List<global::DPI.Common.HostNode> Childrens { get; set; } = new global::System.Collections.Generic.List<global::DPI.Common.HostNode>();
        public virtual string IconName { get; set; }
        public virtual string Label { get; set; }
        public virtual string Name { get; set; }
    }
    public partial class IAMSChannel
    {
        public IAMSChannel() { }
        public virtual void Dispose() { }
        public virtual global::DPI.Server Server { get; set; }
    }
    public partial interface IControlEx { }
    public partial interface IDataSourceConnector
    {
        global::DPI.Common.DiagnosticInfo Connect();
        global::DPI.Data.IDataSource DataSource { get; }
        void Dispose();
        global::DPI.Common.DiagnosticInfoCollection GetErrors();
        global::DPI.Common.DeviceIdentity Identity { get; }
        global::DPI.Common.StatusCode Initialize(global::DPI.Common.NamedProperties p0);
        bool IsConnected { get; }
    }
    public partial interface ILocalizable { }
    public partial class IOBuffer
    {
        public IOBuffer() { }
        public virtual object Address { get; set; }
        public virtual global::System.DateTime DateTime { get; set; }
        public virtual object ID { get; set; }
        public virtual global::DPI.Common.RequestData RequestData { get; set; }
        public virtual global::DPI.Common.ResponseData ResponseData { get; set; }
    }
    public partial interface IOperation { }
    public partial class IOStatus
    {
        public IOStatus() { }
        public virtual int Writing { get; set; }
    }
    public partial interface IPreferenceSettingModel : global::DPI.IPreferenceSettings
    {
        global::DPI.Common.DiagnosticInfo SaveHARTModemCommunicationSetting(object p0);
        global::DPI.Common.DiagnosticInfo SaveHARTMuxCommunicationSetting(object p0);
        global::DPI.Common.DiagnosticInfo SaveModbusCommunicationSetting(object p0, object p1);
        global::DPI.Common.DiagnosticInfo SaveNICardCommunicationSetting(global::DPI.Common.FieldBusNICardSetting p0);
        global::DPI.Common.DiagnosticInfo SavePreferenceSetting(global::DPI.Data.Preference p0);
        global::DPI.Common.DiagnosticInfo SaveRTSACPCommunicationSetting(object p0, string p1);
        global::DPI.Common.DiagnosticInfo SaveVelledexFieldbusCommunicationSetting(global::DPI.Common.VelledexFieldbusInterfaceSetting p0);
        global::DPI.Common.DiagnosticInfo SaveXTERS232CommunicationSetting(object p0, string p1);
    }
    public partial interface IStatusCode
    {
        uint Code { get; }
    }
    // A written or read item's result: its item and value with the status the device answered.
    public partial class ItemResult : global::DPI.Common.ItemValue
    {
        public ItemResult() { }
        public virtual object StatusCode { get; set; }
    }
    public partial class ItemValue : global::DPI.Client.ItemIdentifier
    {
        public ItemValue() { }
        public ItemValue(string name, object value) { Name = name; Value = value; }
        public virtual object Value { get; set; }
    }
    public partial class IVAChannel
    {
        public IVAChannel() { }
        public virtual void Dispose() { }
        public virtual bool ReadAndParseFile(string p0, out bool p1, out bool p2, ref global::System.Collections.Generic.Dictionary<short, string> p3) { p1 = default; p2 = default; return default; }
        public virtual void ReleaseChannel(object p0) { }
        public virtual void Shutdown() { }
    }
    public partial interface IValueFormatter
    {
        string Format(object p0, object p1);
    }
    public partial interface IVariable : global::SOLRELIO.IVariable
    {
        void Close();
        void FireValueChanged();
        void UpdateOldValue();
        void UpdateValue(object p0);
    }
    public partial interface IWidgetLauncher
    {
        global::DPI.Network.IDevice Device { get; set; }
        global::DPI.UI.IDPIContainer UnityContainer { get; set; }
    }
    public partial interface IWidgetMediator
    {
        global::DPI.Network.IDevice Device { get; set; }
        string Name { get; }
    }
    public partial class LabelDefinition : global::DPI.Common.ControlDefinition
    {
        public LabelDefinition() { }
        public virtual string Label { get; set; }
        public virtual string Margin { get; set; }
        public virtual string ParentName { get; set; }
    }
    public partial class LineLabelDefinition : global::DPI.Common.ControlDefinition
    {
        public LineLabelDefinition() { }
    }
    public partial class LineTextDefinition : global::DPI.Common.ControlDefinition
    {
        public LineTextDefinition() { }
    }
    public partial class MasterType
    {
        public MasterType() { }
        public virtual short ID { get; set; }
        public static global::DPI.Util.ObservableCollectionEx<global::DPI.Common.MasterType> MasterTypes(global::DPI.Localization.IResourceProvider p0) => default;
        public virtual string Name { get; set; }
    }
    public enum Mode { ModbusMaster, Hart375, NIFFCard, XTERS232Protocol, XTERS232OverBluetooth, RTSACPOverBluetooth, RTSACP, ModbusOverBluetooth, ModbusTCP, EmersonFieldbus, Multiplexer, RDMSlave, DTMHart, DTMFieldbus }
    public partial class NamedProperties : global::SOLRELIO.Windows.NamedProperties
    {
        public NamedProperties() { }
        public NamedProperties(global::DPI.Common.DeviceIdentity p0) { if (p0 != null) foreach (var kv in p0) this[kv.Key] = kv.Value; }
        public virtual string GetValueAsString(string p0) => p0 != null && TryGetValue(p0, out string v) ? v : null;
        public virtual string Value { get; set; }
    }
    public partial class ObjectItem
    {
        public ObjectItem() { }
        public virtual int BitLength { get; set; }
        public virtual int ByteIndex { get; set; }
        public virtual string DataType { get; set; }
        public virtual bool IsCustomFrame { get; set; }
        public virtual bool IsFreeFrame { get; set; }
        public virtual bool IsMultiParamObject { get; set; }
        public virtual int Length { get; set; }
        public virtual int Mask { get; set; }
        public virtual string Name { get; set; }
        public virtual int ObjectID { get; set; }
        public virtual int ScalingFactor { get; set; }
        public virtual object Value { get; set; }
    }
    public partial class ObjectItemCollection : global::System.Collections.Generic.List<global::DPI.Common.ObjectItem>
    {
        public ObjectItemCollection() { }
    }
    public partial class OperationContext
    {
        public OperationContext() { }
        public virtual global::DPI.BTFWDEncryption BTFWDEncryptionInformation { get; set; }
        public virtual int NumberOfRetry { get; set; }
        public virtual int Priority { get; set; }
        public virtual object Source { get; set; }
        public virtual int SpecialRequiredDelay { get; set; }
    }
    public partial class OperationId
    {
        public OperationId() { }
        public static object SetReferenceCloseTorqueCurveOperation { get; set; }
        public static object SetReferenceOpenTorqueCurveOperation { get; set; }
        public static object SetReferenceTorqueProfileOperation { get; set; }
        public static object SetReferenceXTERS232PSTCurveOperation { get; set; }
        public static object SynchronizeClockOperation { get; set; }
        public static object UploadMaxTorqueOperation { get; set; }
    }
    public partial class PhysicalNetworks
    {
        public PhysicalNetworks() { }
        public virtual global::System.Collections.Generic.List<global::DPI.Network.AMSPhysicalNetwork> PhysicalNetwork { get; set; }
    }
    public enum PressureUnits { Psi, Bar, Kpa }
    public enum ProfileTabIndex { WorkAreaViewForDeviceAlarms, TabIndexAlarms }
    public partial class RadioButtonDefinition : global::DPI.Common.ControlDefinition
    {
        public RadioButtonDefinition() { }
        public virtual string GroupName { get; set; }
        public virtual string Margin { get; set; }
        public virtual string Name { get; set; }
    }
    public partial class RequestData
    {
        public RequestData() { }
        public virtual object Data { get; set; }
        public virtual bool IsValid { get; set; }
        public virtual bool ParameterStatus { get; set; }
        public virtual object RequestParameter { get; set; }
        public virtual string TimeStamp { get; set; }
    }
    public partial class ResponseData
    {
        public ResponseData() { }
        public virtual object Data { get; set; }
        public virtual bool IsValid { get; set; }
        public virtual string TimeStamp { get; set; }
    }
    // An element of the scheduler tasks section of the device configuration.
    public partial class SchedulerTaskDefinition : global::DPI.Configuration.ConfigurationElement
    {
        public SchedulerTaskDefinition() { }
        public virtual string Protocols { get; set; }
        public virtual int TaskIndex { get; set; }
    }
    public partial class StackLayoutDefinition : global::DPI.Common.ControlDefinition
    {
        public StackLayoutDefinition() { }
        public virtual global::System.Collections.Generic.List<global::DPI.Common.ControlDefinition> Children { get; set; }
        public virtual string IncludeIf { get; set; }
        public virtual string ParentName { get; set; }
    }
    public enum StartPSTFSTStatus { Success, CancelledRangeLessThanMinimumRange, CancelledNoTorque }
    public partial class StaticTextBlockDefinition : global::DPI.Common.ControlDefinition
    {
        public StaticTextBlockDefinition() { }
        public virtual string FontWeight { get; set; }
        public virtual string Label { get; set; }
        public virtual string Margin { get; set; }
        public virtual string TextAlignment { get; set; }
        public virtual string TextWrapping { get; set; }
        public virtual string VerticalAlignment { get; set; }
        public virtual int Width { get; set; }
    }
    public partial class StatusCode : global::DPI.ServerStatus, global::DPI.Common.IStatusCode
    {
        public StatusCode() { }
        public static global::DPI.Common.StatusCode Bad { get; } = new global::DPI.Common.StatusCode { Code = 0x80000000u };
        public static global::DPI.Common.StatusCode BAD => Bad;
        public static global::DPI.Common.StatusCode GOOD => Good;
        public virtual uint Code { get; set; }
        public static global::DPI.Common.StatusCode Good { get; } = new global::DPI.Common.StatusCode { Code = 0u };
        public static implicit operator uint(global::DPI.Common.StatusCode s) => s.Code;
        public static implicit operator int(global::DPI.Common.StatusCode s) => unchecked((int)s.Code);
        public static bool IsDeviceBusy(global::DPI.Common.StatusCode p0) => default;
        public static bool IsDeviceInWriteProtect(global::DPI.Common.StatusCode p0) => default;
        // OPC-style codes: the top bit set is Bad (an error), the two top bits clear is Good.
        private static uint? CodeOf(object p0) => p0 is global::DPI.Common.IStatusCode s ? s.Code : p0 is uint u ? u : p0 is int i ? unchecked((uint)i) : p0 is global::DPI.Network.Read r ? CodeOf(r.Code) : (uint?)null;
        public static bool IsError(object p0) => CodeOf(p0) is uint c && (c & 0x80000000u) != 0;
        public static bool IsGood(object p0) => CodeOf(p0) is uint c && (c & 0xC0000000u) == 0;
        public virtual bool IsGood() => IsGood(this);
    }
    public partial class TabHeaderDefinition
    {
        public TabHeaderDefinition() { }
        public virtual global::System.Collections.Generic.List<global::DPI.Common.ControlDefinition> Children { get; set; }
    }
    public partial class TabItemDefinition : global::DPI.Common.ControlDefinition
    {
        public TabItemDefinition() { }
        public virtual object GetElement(string p0) => global::DPI.ElementLookup.ByName(Children, p0);
        public virtual string Margin { get; set; }
        public virtual string Name { get; set; }
    }
    public partial class TableColumnDefinition : global::DPI.Configuration.ConfigurationElement
    {
        public TableColumnDefinition() { }
        public virtual global::System.Collections.Generic.List<global::DPI.Common.ControlDefinition> Children { get; set; }
    }
    public partial class TableLayoutDefinition : global::DPI.Configuration.ConfigurationElement
    {
        public TableLayoutDefinition() { }
        public virtual global::System.Collections.Generic.List<global::DPI.Common.ControlDefinition> Children { get; set; }
        public virtual string IncludeIf { get; set; }
    }
    public partial class TableRowDefinition : global::DPI.Common.ControlDefinition
    {
        public TableRowDefinition() { }
        public virtual global::System.Collections.Generic.List<global::DPI.Common.ControlDefinition> Children { get; set; }
        public virtual string IncludeIf { get; set; }
    }
    public partial class TaskItemDefinition
    {
        public TaskItemDefinition() { }
        public virtual string Byte4 { get; set; }
        public virtual string Byte47 { get; set; }
        public virtual string Byte67 { get; set; }
        public virtual string Byte7 { get; set; }
        public virtual string LbByte4 { get; set; }
        public virtual string LbByte4Enum { get; set; }
        public virtual string LbByte6 { get; set; }
        public virtual string Time { get; set; }
        public virtual string UbByte4 { get; set; }
        public virtual string UbByte4Enum { get; set; }
        public virtual string Unit { get; set; }
    }
    public partial class TextDefinition : global::DPI.Common.ControlDefinition
    {
        public TextDefinition() { }
        public virtual bool Enabled { get; set; }
        public virtual object IncludeIf { get; set; }
        public virtual string Label { get; set; }
        public virtual string Name { get; set; }
        public virtual object Visible { get; set; }
    }
    public partial class TxtDatasetValue
    {
        public TxtDatasetValue() { }
        public virtual bool IsReadOnly { get; set; }
    }
    public partial class TypeLoader
    {
        public TypeLoader() { }
        public static void Load(string p0, out global::System.Type p1, out global::System.Reflection.Assembly p2) { p1 = LoadType(p0); p2 = p1?.Assembly; }
        public static global::System.Type LoadType(object p0) => p0 == null ? null : global::System.Type.GetType(p0.ToString());
    }
    public partial class UIDeviceDefinition
    {
        public UIDeviceDefinition() { }
        public virtual string ConfigurationPath { get; set; }
        public virtual string ConfigurationType { get; set; }
    }
    public static partial class VACommonResourceStrings
    {
        public const string XTERS = "XTERS";
        public const string ICON3K = "ICON3K";
        public const string ICON2K = "ICON2K";
        public const string ICONEFS = "ICONEFS";
        public const string ICONF01 = "ICONF01";
        public const string RS232 = "RS232";
        public const string EHO = "EHO";
        public const string M2CP = "M2CP";
        public const string FF = "FF";
        public const string FactorySettingsWidgetSet = "FactorySettingsWidgetSet";
        public const string DetailedSetupsWidgetSet = "DetailedSetupsWidgetSet";
        public const string PSTCurveWidgetSet = "PSTCurveWidgetSet";
        public const string EFSCurveWidgetSet = "EFSCurveWidgetSet";
        public const string Modbus = "Modbus";
        public const string StatusMonitor = "StatusMonitor";
        public const string MaxTorqueProfileWidgetSet = "MaxTorqueProfileWidgetSet";
        public const string TorqueProfileWidgetSet = "TorqueProfileWidgetSet";
        public const string TorqueCurveWidgetSet = "TorqueCurveWidgetSet";
        public const string XTERS232TorqueCurveWidgetSet = "XTERS232TorqueCurveWidgetSet";
        public const string PSTFSTTorqueProfileWidgetSet = "PSTFSTTorqueProfileWidgetSet";
        public const string PressureProfileWidgetSet = "PressureProfileWidgetSet";
        public const string SelfCalibrationPressureProfileWidgetSet = "SelfCalibrationPressureProfileWidgetSet";
        public const string UploadCurveKey = "UploadCurveKey";
        public const string NewTag = "NewTag";
        public const string PSTCurve1PartKey = "PSTCurve1PartKey";
        public const string EFSCurve1PartKey = "EFSCurve1PartKey";
        public const string PSTCurveKey = "PSTCurveKey";
        public const string EFSCurveKey = "EFSCurveKey";
        public const string PSTCurve1Key = "PSTCurve1Key";
        public const string EFSCurve1Key = "EFSCurve1Key";
        public const string ReferenceKey = "ReferenceKey";
        public const string TEC2Key = "TEC2Key";
        public const string Model500Key = "Model500Key";
        public const string DiagnosePSTKey = "DiagnosePSTKey";
        public const string AbortPSTKey = "AbortPSTKey";
        public const string DiagnoseFSTKey = "DiagnoseFSTKey";
        public const string AbortFSTKey = "AbortFSTKey";
        public const string VersionToRun = "VersionToRun";
    }
    public partial class ValueTextDefinition : global::DPI.Common.ControlDefinition
    {
        public ValueTextDefinition() { }
        public virtual string ParentName { get; set; }
    }
    public partial class VAReadWriteRangeControl
    {
        public VAReadWriteRangeControl() { }
        public virtual object DataItem { get; set; }
        public virtual global::DPI.IElementDefinition Definition { get; set; }
        public virtual bool DisplayMessageResult { get; set; }
        public virtual void SetUnitDataItem(object p0) { }
        public virtual void SetUserTextValue() { }
        public virtual object txtDatasetValue { get; set; }
    }
    // A device variable's definition: the element definition a DataItem is bound to.
    public partial class VariableDefinition : global::DPI.Configuration.ConfigurationElement, global::DPI.IElementDefinition
    {
        public VariableDefinition() { }
        public virtual string AlarmCategory { get; set; }
        public virtual string AlertMessage { get; set; }
        public virtual string Background { get; set; }
        public virtual string ChildAlarms { get; set; }
        public virtual global::System.Collections.Generic.List<global::DPI.Common.StackLayoutDefinition> Children { get; set; }
        public virtual int CurveID { get; set; }
        public virtual string DataType { get; set; }
        public virtual string DefaultValue { get; set; }
        public virtual string DependentAlarmItem { get; set; }
        public virtual bool Enabled { get; set; }
        public virtual string FormatString { get; set; }
        public virtual string Formatter { get; set; }
        public virtual int Height { get; set; }
        public virtual string IncludeIf { get; set; }
        public virtual bool IsDataSetAvailable { get; set; }
        public virtual bool IsEnumTextControl { get; set; }
        public virtual bool IsRevisionVariable { get; set; }
        public virtual bool IsTabHeader { get; set; }
        public virtual string Label { get; set; }
        public virtual string Margin { get; set; }
        public virtual string Maximum { get; set; }
        public virtual int MaxLength { get; set; }
        public virtual int MaxWidth { get; set; }
        public virtual string Minimum { get; set; }
        public virtual int MinWidth { get; set; }
        public virtual string ModbusEnumFor { get; set; }
        public virtual string Name { get; set; }
        public virtual string NavigationWidget { get; set; }
        public virtual string ParentAlarm { get; set; }
        public virtual string ParentName { get; set; }
        public virtual string ReportKey { get; set; }
        public virtual string ReportLabel { get; set; }
        public virtual string Status { get; set; }
        public virtual string TableColumnName { get; set; }
        public virtual string TableName { get; set; }
        public virtual string ToolTip { get; set; }
        public virtual short TorqueType { get; set; }
        public virtual object TypeOf { get; set; }
        public virtual string Unit { get; set; }
        public virtual bool Visible { get; set; }
        public virtual int Width { get; set; }
        public virtual string WidthType { get; set; }
    }
    public partial class VATemperatureControl : global::DPI.Controls.DataControl
    {
        public VATemperatureControl() { }
    }
    public partial class VAValueTextBoxControl
    {
        public VAValueTextBoxControl() { }
        public virtual global::DPI.Data.DataItem DataItem { get; set; }
        public virtual void SetDatasetValueFromMediator(object p0) { }
        public virtual global::DPI.Common.TxtDatasetValue txtDatasetValue { get; set; }
    }
    public partial class VelledexFieldbusInterfaceSetting
    {
        public VelledexFieldbusInterfaceSetting() { }
        public virtual bool AllowPoweredMode { get; set; }
        public virtual string ID { get; set; }
        public virtual global::DPI.Data.State State { get; set; }
        public virtual bool VelledexFieldbusInterfaceEnabled { get; set; }
    }
    public partial class View
    {
        public View() { }
        public virtual global::DPI.Windows.Children Children { get; set; }
    }
    public partial class WaveLabelDefinition : global::DPI.Common.ControlDefinition
    {
        public WaveLabelDefinition() { }
    }
    public partial class WidgetDefinition : global::DPI.Common.ControlDefinition
    {
        public WidgetDefinition() { }
        public static bool CanSubscribe { get; set; }
        public virtual global::System.Collections.Generic.List<global::DPI.Common.ControlDefinition> Children { get; set; }
        public static string CloseDescription { get; set; }
        public static int Height { get; set; }
        public static bool IsModalDialog { get; set; }
        public static string Label { get; set; }
        public virtual string Name { get; set; }
        public virtual global::DPI.Common.View View { get; set; }
        public static int Width { get; set; }
    }
    public partial class WidgetId
    {
        public WidgetId() { }
        public static object EFSCurveWidget { get; set; }
        public static object PSTCurveWidget { get; set; }
    }
    public partial class WidgetMediatorBase
    {
        public WidgetMediatorBase() { }
        public WidgetMediatorBase(string p0, global::DPI.UI.IWidgetController p1, global::DPI.Common.WidgetDefinition p2) { Name = p0; _DeviceWidget = p1; Device = p1?.Device; }
        public virtual global::DPI.UI.IWidgetController _DeviceWidget { get; set; }
        public virtual void AfterReadItems(object source, global::DPI.Client.ResultValueItemsEventArgs eventArgs) { }
        public virtual void AfterSubscribe(object sender, global::DPI.UI.SubscriptionEvent eventArgs) { }
        public virtual void AfterWriteItems(object source, global::DPI.Client.ResultItemsEventArgs eventArgs) { }
        public virtual void BeforeReadItems(global::DPI.Data.ItemCollection itemsToReadCollection) { }
        public virtual global::DPI.Network.IDevice Device { get; set; }
        public virtual void DeviceValueChanged(object sender, global::DPI.Data.DataItemEventArgs eventArgs) { }
        public virtual void Dispose() { }
        protected virtual void Dispose(bool disposable) { }
        public virtual string Name { get; set; }
        public virtual void UserValueChanged(object sender, global::DPI.Data.DataItemEventArgs eventArgs) { }
    }
    public enum WidgetType { MONITOR, PARAMETER, CALIBRATION, PROFILE, CONTROL, OTHERS }
}
