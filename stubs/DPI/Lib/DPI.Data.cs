// Stand-in for DPI.Data (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.Data
{
    public partial class AuditLogSetting
    {
        public AuditLogSetting() { }
        public virtual int MaxSize { get; set; }
    }
    public partial class BaudRate
    {
        public BaudRate() { }
        public static global::DPI.Util.ObservableCollectionEx<global::DPI.Data.BaudRate> BaudRates() => default;
        public virtual void Dispose() { }
        public static global::DPI.Util.ObservableCollectionEx<global::DPI.Data.BaudRate> HartMuxBaudRates() => default;
        public virtual short ID { get; set; }
        public virtual string Name { get; set; }
        public static global::DPI.Util.ObservableCollectionEx<global::DPI.Data.BaudRate> XTERS232BaudRates() => default;
    }
    public partial class BaudRates
    {
        public BaudRates() { }
        public virtual int type9600 { get; set; }
    }
    public partial class ChartSupport
    {
        public ChartSupport() { }
        public virtual string NumToString(double p0, int p1, int p2, string p3) => p0.ToString("F" + p2) + p3;
    }
    public partial class CommunicationEnums
    {
        public CommunicationEnums() { }
        public static global::DPI.Data.BaudRates BaudRates { get; set; }
        public static global::DPI.Data.ModbusModes ModbusModes { get; set; }
    }
    public partial class CommunicationSetting
    {
        public CommunicationSetting() { }
        public virtual global::System.Collections.Generic.List<global::DPI.Common.BluetoothSetting> BluetoothSettings { get; set; }
        public virtual global::System.Collections.Generic.List<global::DPI.Common.EmersonFieldbusInterfaceSetting> EmersonFieldbusInterfacesettings { get; set; }
        public virtual global::DPI.Data.FFDTMSetting FFDTMSetting { get; set; }
        public virtual global::System.Collections.Generic.List<global::DPI.Common.FieldBusNICardSetting> FieldBusNIcardSettings { get; set; }
        public virtual global::DPI.Data.HartDTMSetting HartDTMSetting { get; set; }
        public virtual global::System.Collections.Generic.List<global::DPI.Data.HartModemSetting> HartModemSettings { get; set; }
        public virtual global::System.Collections.Generic.List<global::DPI.Data.HartMuxSetting> HartMuxSettings { get; set; }
        public virtual object LantavoAssistantSettings { get; set; }
        public virtual global::DPI.Util.ObservableCollectionEx<global::DPI.Data.ModbusSetting> ModbusSettings { get; set; }
        public virtual global::System.Collections.Generic.List<global::DPI.Data.RTSACPSetting> RTSACPSettings { get; set; }
        public virtual global::System.Collections.Generic.List<global::DPI.Common.VelledexFieldbusInterfaceSetting> VelledexFieldbusInterfacesettings { get; set; }
        public virtual global::System.Collections.Generic.List<global::DPI.Data.XTERS232Setting> XTERS232Settings { get; set; }
    }
    public enum ConnectionMode { Multiplexer, Modem, EnhancedModem, ModbusBluetooth, XTERS232Bluetooth, RTSACPBluetooth, ModbusModem, RDMModem, ModbusEthernet, XTERS232Modem, RTSACPModem }
    public partial class CurrentEnumDataValue
    {
        public CurrentEnumDataValue() { }
        public virtual string Name { get; set; }
    }
    public partial class DataItem : global::DPI.Data.IDataItem
    {
        public DataItem() { }
        public virtual bool Checked { get; set; }
        public virtual string DataItemBorderBrushColor { get; set; }
        public virtual string DataItemTooltip { get; set; }
        public virtual bool DataItemTooltipIsEnable { get; set; }
        public virtual global::DPI.Common.VariableDefinition Definition { get; set; }
        global::DPI.IElementDefinition global::DPI.Data.IDataItem.Definition => Definition;
        public virtual object DeviceValue { get; set; }
        public virtual event global::DPI.Data.DataItemEventArgs.DataItemValueChangedEventDelegate DeviceValueChanged;
        public virtual void Dispose() { }
        public virtual bool Enabled { get; set; }
        public virtual void ForceSetDeviceValue(global::DPI.Data.ItemValueResult p0) => SetDeviceValueInternal(p0?.Value);
        public virtual string GetDeviceEnumText() => default;
        public virtual bool IsBtnToActuatorEnable { get; set; }
        public virtual bool IsBtnToDataSetEnable { get; set; }
        public virtual bool IsHot { get; set; }
        public virtual string Name { get; set; }
        public virtual object OldValue { get; set; }
        public virtual event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public virtual void SetCharacterizationValue(object p0) { }
        public virtual void SetDeviceValue(global::DPI.Data.ItemValueResult p0) => SetDeviceValueInternal(p0?.Value);
        // Each setter stores the value, then tells the listeners (the changed property's name, and the value's own event).
        public virtual void SetDeviceValueInternal(object p0) { DeviceValue = p0; Changed("DeviceValue", DeviceValueChanged); }
        public virtual void SetUserValue(object p0) { UserValue = p0; Changed("UserValue", UserChangedDataItem); }
        public virtual void SetValue(object p0) { Value = p0; Changed("Value", null); }
        private void Changed(string name, global::DPI.Data.DataItemEventArgs.DataItemValueChangedEventDelegate valueChanged)
        {
            PropertyChanged?.Invoke(this, new global::System.ComponentModel.PropertyChangedEventArgs(name));
            valueChanged?.Invoke(this, new global::DPI.Data.DataItemEventArgs { Item = this });
        }
        public virtual string Text { get; set; }
        public virtual void UpdateRelatedItem(global::DPI.Data.ItemValueResult p0) { }
        public virtual event global::DPI.Data.DataItemEventArgs.DataItemValueChangedEventDelegate UserChangedDataItem;
        public virtual object UserValue { get; set; }
        public virtual object Value { get; set; }
        public virtual bool Visible { get; set; }
        public virtual object GetWritableValue() => new global::DPI.Common.ItemValue(Name, UserValue);
        public virtual bool IsDependentItem { get; set; }
        public virtual bool IsDeviceItem { get; set; }
    }
    // Data items keyed by their names.
    public partial class DataItemCollection : global::System.Collections.ObjectModel.KeyedCollection<string, global::DPI.Data.IDataItem>
    {
        public DataItemCollection() { }
        protected override string GetKeyForItem(global::DPI.Data.IDataItem item) => item.Name;
    }
    public partial class DataItemEventArgs : global::System.EventArgs
    {
        public DataItemEventArgs() { }
        public virtual global::DPI.Data.DataItem Item { get; set; }
        public delegate void DataItemValueChangedEventDelegate(object sender, global::DPI.Data.DataItemEventArgs eventArgs);
    }
    public partial class DataPointDefinition : global::DPI.Configuration.ConfigurationElement
    {
        public DataPointDefinition() { }
        public virtual object Value { get; set; }
    }
    public enum DataSetType { TimeStampTrend, PositionCurve, ElapsedTime }
    public partial class DataToolTip : global::com.quinncurtis.chart2dwpf.MouseListener
    {
        public DataToolTip() { }
        public DataToolTip(global::com.quinncurtis.chart2dwpf.ChartView p0) : base(p0) { }
        public virtual global::DPI.Data.ChartSupport ChartSupport { get; set; }
        public virtual string CustomToolTipString { get; set; }
        public virtual void Draw() { }
        public virtual global::DPI.Data.NearestPoint GetNearestPoint() => default;
        public virtual global::com.quinncurtis.chart2dwpf.PhysicalCoordinates GetSelectedCoordinateSystem() => default;
        public virtual global::com.quinncurtis.chart2dwpf.ChartPlot GetSelectedPlotObj() => default;
        public virtual global::System.Windows.Media.DashStyle LineStyle { get; set; }
        public virtual void OnMouseDown(global::System.Windows.Input.MouseButtonEventArgs mouseBtnEventArgs) { }
        public virtual void OnMouseUp(global::System.Windows.Input.MouseButtonEventArgs mouseevent) { }
        public virtual void SetDataToolTipFormat(int p0) { }
        public virtual global::DPI.Data.TextTemplate TextTemplate { get; set; }
        public virtual int TooltipMaxWidth { get; set; }
    }
    public partial class DefaultFilePath
    {
        public DefaultFilePath() { }
        public virtual int ConfigurationRegionCode { get; set; }
        public virtual string DefaulCFGFilePath { get; set; }
        public virtual string DefaulCustomCFGFilePath { get; set; }
        public virtual string DefaulINIFilePath { get; set; }
        public virtual string DefaultExportINIFolderPath { get; set; }
    }
    public partial class DefaultFilePathSetting
    {
        public DefaultFilePathSetting() { }
        public virtual int ConfigurationRegionCode { get; set; }
        public virtual string DefaulCFGFilePath { get; set; }
        public virtual string DefaulCustomCFGFilePath { get; set; }
        public virtual string DefaulINIFilePath { get; set; }
        public virtual string DefaultExportINIFolderPath { get; set; }
    }
    public partial class EnumDataItem : global::DPI.Data.Item
    {
        public EnumDataItem() { }
        public EnumDataItem(global::DPI.Common.VariableDefinition p0, global::DPI.Network.IDevice p1, global::DPI.Localization.IResourceProvider p2) { Definition = p0; Name = p0?.Name; }
        public virtual global::DPI.Data.CurrentEnumDataValue CurrentEnumDataValue { get; set; }
        public virtual global::DPI.Client.Enumeration Enumeration { get; set; }
        public virtual global::DPI.Common.EnumerationDefinition EnumerationDefinition { get; set; }
        public virtual object GetEnumItem(object p0) => default;
        // The text of the enumeration item whose value the device holds.
        public override string GetDeviceEnumText() => DeviceValue == null ? null : global::System.Linq.Enumerable.FirstOrDefault(Enumeration ?? new global::DPI.Client.Enumeration(), e => e.Value?.ToString() == DeviceValue.ToString())?.Text;
        public virtual object Value { get => base.Value; set => base.Value = value; }
    }
    public partial class FFDTMSetting
    {
        public FFDTMSetting() { }
        public virtual string CommunicationTimeout { get; set; }
    }
    public partial class HartDTMSetting
    {
        public HartDTMSetting() { }
        public virtual string CommunicationTimeout { get; set; }
    }
    public partial class HartMode
    {
        public HartMode() { }
        public virtual void Dispose() { }
        public virtual int HAPIModemPlus { get; set; }
        public static global::DPI.Util.ObservableCollectionEx<global::DPI.Data.HartMode> HartModes(object p0) => default;
        public virtual short ID { get; set; }
        public virtual string Label { get; set; }
        public virtual string Name { get; set; }
    }
    public partial class HartModemSetting
    {
        public HartModemSetting() { }
        public virtual string ComPort { get; set; }
        public virtual string Delay { get; set; }
        public virtual string ID { get; set; }
        public virtual object MasterType { get; set; }
        public virtual object Mode { get; set; }
        public virtual bool MultiDropEnabled { get; set; }
        public virtual string PollingRange { get; set; }
        public virtual global::DPI.Data.State State { get; set; }
    }
    public partial class HartMuxSetting
    {
        public HartMuxSetting() { }
        public virtual string Acceleration { get; set; }
        public virtual string BaudRate { get; set; }
        public virtual string ComPort { get; set; }
        public virtual string Delay { get; set; }
        public virtual string ID { get; set; }
        public virtual object MasterType { get; set; }
        public virtual object Mode { get; set; }
        public virtual bool MultiDropEnabled { get; set; }
        public virtual string PollingRange { get; set; }
        public virtual string ScanforMultiplexerSatAddressRange { get; set; }
        public virtual global::DPI.Data.State State { get; set; }
    }
    public partial class IAMSDataSource
    {
        public IAMSDataSource() { }
        public virtual void Initialize(global::DPI.Common.IAMSChannel p0) { }
    }
    public partial interface IDataItem
    {
        bool Checked { get; set; }
        global::DPI.IElementDefinition Definition { get; }
        object DeviceValue { get; }
        event global::DPI.Data.DataItemEventArgs.DataItemValueChangedEventDelegate DeviceValueChanged;
        void Dispose();
        bool Enabled { get; set; }
        void ForceSetDeviceValue(global::DPI.Data.ItemValueResult p0);
        string GetDeviceEnumText();
        bool IsBtnToActuatorEnable { get; set; }
        bool IsBtnToDataSetEnable { get; set; }
        bool IsHot { get; set; }
        string Name { get; }
        event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        void SetDeviceValue(global::DPI.Data.ItemValueResult p0);
        void SetUserValue(object p0);
        string Text { get; }
        event global::DPI.Data.DataItemEventArgs.DataItemValueChangedEventDelegate UserChangedDataItem;
        object UserValue { get; set; }
        object Value { get; set; }
    }
    public partial interface IDataSource
    {
        object Channel { get; }
        string ConfigurationPath { get; set; }
        global::DPI.Common.NamedProperties ConnectionProperties { get; set; }
        object Device { get; }
        void Disconnect();
        void Dispose();
        global::DPI.Common.DeviceIdentity Identity { get; }
        void PausePolling();
        global::DPI.Common.StatusCode Read(global::DPI.Common.OperationContext p0, object p1, out global::DPI.Data.ItemValueResult p2, out global::DPI.Common.DiagnosticInfoCollection p3);
        global::DPI.Common.StatusCode Read(global::DPI.Common.OperationContext p0, object p1, out global::DPI.Data.ItemValueResult p2, out global::DPI.Common.DiagnosticInfo p3);
        global::DPI.Common.StatusCode Read(global::DPI.Common.OperationContext p0, global::DPI.Data.ItemCollection p1, out global::DPI.Data.ItemValueResultCollection p2, out global::DPI.Common.DiagnosticInfoCollection p3);
        void Stop();
    }
    public partial class InformationData
    {
        public InformationData() { }
        public virtual double Average { get; set; }
        public virtual double Max { get; set; }
        public virtual double Min { get; set; }
        public virtual object ParameterName { get; set; }
        public virtual int SampleCount { get; set; }
    }
    public partial class Item : global::DPI.Data.DataItem
    {
        public Item() { }
        public Item(string p0) { Name = p0; }
        public virtual string Label { get; set; }
        // One name and one text for the item, whichever type it is read through.
        public virtual string Name { get => base.Name; set => base.Name = value; }
        public virtual string Text { get => base.Text; set => base.Text = value; }
    }
    public enum EIO_Mode { Port, USB, RTSACP }
    public partial class ItemCollection : global::System.Collections.Generic.List<global::DPI.Data.Item>
    {
        public ItemCollection() { }
        // Items are looked up by name.
        public virtual global::DPI.Data.Item this[string name] => Find(i => i.Name == name);
        public virtual bool Contains(string p0) => Exists(i => i.Name == p0);
        // Removes the items of that name.
        public virtual void Remove(string p0) { RemoveAll(i => i.Name == p0); }
    }
    public partial class ItemResultCollection : global::System.Collections.Generic.List<global::DPI.Common.ItemResult>
    {
        public ItemResultCollection() { }
        // A result looked up by its item's name.
        public virtual global::DPI.Common.ItemResult this[string name] => Find(r => r.Name == name);
        public virtual bool Contains(string name) => Exists(r => r.Name == name);
    }
    public partial class ItemValueCollection : global::System.Collections.Generic.List<global::DPI.Common.ItemValue>
    {
        public ItemValueCollection() { }
        // Whether a value for the named item is held.
        public virtual bool Contains(string name) => Exists(v => v.Name == name);
    }
    public partial class ItemValueResult : global::DPI.Common.ItemResult
    {
        public ItemValueResult() { }
        public virtual bool IsSuccess() => global::DPI.Common.StatusCode.IsGood(StatusCode);
    }
    public partial class ItemValueResultCollection : global::System.Collections.Generic.List<global::DPI.Data.ItemValueResult>
    {
        public ItemValueResultCollection() { }
        public virtual object Value { get; set; }
    }
    public partial class LanguageSetting
    {
        public LanguageSetting() { }
        public virtual object DefaultLanguage { get; set; }
    }
    public partial class ModbusMode
    {
        public ModbusMode() { }
        public virtual void Dispose() { }
        public virtual int ID { get; set; }
        public virtual string Label { get; set; }
        public static global::DPI.Util.ObservableCollectionEx<global::DPI.Data.ModbusMode> ModbusModes(object p0) => default;
        public virtual string Name { get; set; }
    }
    public partial class ModbusModes
    {
        public ModbusModes() { }
        public virtual int Master { get; set; }
        public virtual int Slave { get; set; }
        public virtual object TCP { get; set; }
    }
    public partial class ModbusSetting
    {
        public ModbusSetting() { }
        public virtual string BaudRate { get; set; }
        public virtual string ComPort { get; set; }
        public virtual string Delay { get; set; }
        public virtual string ID { get; set; }
        public virtual string IPAddress { get; set; }
        public virtual string IPPort { get; set; }
        public virtual bool IsEncrypted { get; set; }
        public virtual int Mode { get; set; }
        public virtual string Parity { get; set; }
        public virtual string PollingRange { get; set; }
        public virtual global::DPI.Data.State State { get; set; }
        public virtual string StopBit { get; set; }
    }
    public partial class Modes
    {
        public Modes() { }
        public static int DTM { get; set; }
        public static int FF { get; set; }
        public static int FFSNAPON { get; set; }
        public static int FOUNDATIONFIELDBUS { get; set; }
        public static object HART { get; set; }
        public static int HARTBurstDisabled { get; set; }
        public static int HARTBurstEnabled { get; set; }
        public static int HARTSnapON { get; set; }
        public static int Modbus { get; set; }
        public static int ModbusRTU { get; set; }
        public static int ModbusTCP { get; set; }
        public static int RTSACP { get; set; }
        public static int RTSACPBluetooth { get; set; }
        public static int XTERS232 { get; set; }
    }
    public partial class NearestPoint
    {
        public NearestPoint() { }
        public virtual int GetNearestPointIndex() => default;
    }
    public partial class Parity
    {
        public Parity() { }
        public virtual void Dispose() { }
        public virtual short ID { get; set; }
        public virtual string Name { get; set; }
        public static global::DPI.Util.ObservableCollectionEx<global::DPI.Data.Parity> Parities(global::DPI.Localization.IResourceProvider p0) => default;
    }
    public partial class Preference
    {
        public Preference() { }
        public virtual global::DPI.Data.AuditLogSetting AuditLogSetting { get; set; }
        public virtual global::DPI.Data.CommunicationSetting CommunicationSetting { get; set; }
        public virtual global::DPI.Data.DefaultFilePathSetting DefaultFilePathSetting { get; set; }
        public virtual global::DPI.EMailSetting EMailSetting { get; set; }
        public virtual global::DPI.GeneralSetting GeneralSetting { get; set; }
        public virtual global::DPI.Data.LanguageSetting LanguageSetting { get; set; }
        public virtual global::DPI.ReportSetting ReportSetting { get; set; }
        public virtual global::PRINENOR.SchedulerSetting SchedulerSetting { get; set; }
        public virtual global::DPI.Data.UpdateSetting UpdateSetting { get; set; }
    }
    public partial class ReportType
    {
        public ReportType() { }
        public virtual void Dispose() { }
        public virtual int ID { get; set; }
        public static global::DPI.Util.ObservableCollectionEx<global::DPI.Data.ReportType> ReportTypes(object p0) => default;
    }
    public partial class RTSACPMode
    {
        public RTSACPMode() { }
        public virtual int ID { get; set; }
        public virtual string Label { get; set; }
        public static global::System.Collections.Generic.List<global::DPI.Data.RTSACPMode> RTSACPModes(object p0) => new global::System.Collections.Generic.List<global::DPI.Data.RTSACPMode>();
    }
    public partial class RTSACPSetting
    {
        public RTSACPSetting() { }
        public virtual string BaudRate { get; set; }
        public virtual bool BluetoothCOMPort { get; set; }
        public virtual string ComPort { get; set; }
        public virtual string Delay { get; set; }
        public virtual string ID { get; set; }
        public virtual int Mode { get; set; }
        public virtual string Parity { get; set; }
        public virtual global::DPI.Data.State State { get; set; }
        public virtual string StopBit { get; set; }
    }
    public partial class RTSACPUserLevel
    {
        public RTSACPUserLevel() { }
        public virtual object LEVEL { get; set; }
        public static global::System.Collections.IEnumerable RTSACPUsers(object p0) => default;
    }
    public enum State { Add, Complete, Edit, Enabled, Insert, Modified, New, Offline, Online, Remove, Update, Updated, Updating }
    public partial class TextTemplate
    {
        public TextTemplate() { }
        public virtual void SetTextBgColor(global::System.Windows.Media.Color p0) { }
        public virtual void SetTextNudge(int p0, int p1) { }
        public virtual global::com.quinncurtis.chart2dwpf.ChartFont TextFont { get; set; }
        public virtual global::System.Windows.Controls.TextBlock WpfLabel { get; set; } = new global::System.Windows.Controls.TextBlock();
    }
    public partial class UpdateSetting
    {
        public UpdateSetting() { }
        public virtual string RemindOn { get; set; }
    }
    public partial class VAAMSFFDataSource : global::DPI.Data.IDataSource
    {
        public VAAMSFFDataSource() { }
        public VAAMSFFDataSource(global::DPI.Common.NamedProperties p0) { }
        public virtual object Channel { get; set; }
        public virtual string ConfigurationPath { get; set; }
        public virtual global::DPI.Common.NamedProperties ConnectionProperties { get; set; }
        public virtual object Device { get; set; }
        public virtual void Disconnect() { }
        public virtual void Dispose() { }
        public virtual global::DPI.Common.DeviceIdentity Identity { get; set; }
        public virtual void PausePolling() { }
        public virtual global::DPI.Common.StatusCode Read(global::DPI.Common.OperationContext p0, object p1, out global::DPI.Data.ItemValueResult p2, out global::DPI.Common.DiagnosticInfoCollection p3) { p2 = default; p3 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual global::DPI.Common.StatusCode Read(global::DPI.Common.OperationContext p0, object p1, out global::DPI.Data.ItemValueResult p2, out global::DPI.Common.DiagnosticInfo p3) { p2 = default; p3 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual global::DPI.Common.StatusCode Read(global::DPI.Common.OperationContext p0, global::DPI.Data.ItemCollection p1, out global::DPI.Data.ItemValueResultCollection p2, out global::DPI.Common.DiagnosticInfoCollection p3) { p2 = default; p3 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual void Stop() { }
    }
    public partial class VAAMSHartDataSource : global::DPI.Data.IDataSource
    {
        public VAAMSHartDataSource() { }
        public VAAMSHartDataSource(global::DPI.Common.NamedProperties p0) { }
        public virtual void AddRawHartCommand() { }
        public virtual object Channel { get; set; }
        public virtual string ConfigurationPath { get; set; }
        public virtual global::DPI.Common.NamedProperties ConnectionProperties { get; set; }
        public virtual object Device { get; set; }
        public virtual void Disconnect() { }
        public virtual void Dispose() { }
        public virtual global::DPI.Common.DeviceIdentity Identity { get; set; }
        public virtual void PausePolling() { }
        public virtual global::DPI.Common.StatusCode Read(global::DPI.Common.OperationContext p0, object p1, out global::DPI.Data.ItemValueResult p2, out global::DPI.Common.DiagnosticInfoCollection p3) { p2 = default; p3 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual global::DPI.Common.StatusCode Read(global::DPI.Common.OperationContext p0, object p1, out global::DPI.Data.ItemValueResult p2, out global::DPI.Common.DiagnosticInfo p3) { p2 = default; p3 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual global::DPI.Common.StatusCode Read(global::DPI.Common.OperationContext p0, global::DPI.Data.ItemCollection p1, out global::DPI.Data.ItemValueResultCollection p2, out global::DPI.Common.DiagnosticInfoCollection p3) { p2 = default; p3 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual void Stop() { }
    }
    public enum VADataSubscriptionList { VAPSTARCHIVEDPRESSURES, VAPSTPRESSURES }
    public partial class VAEnumDataItem : global::DPI.Data.DataItem
    {
        public VAEnumDataItem() { }
        public virtual global::DPI.Client.Enumeration Enumeration { get; set; }
        // The text of the enumeration item whose value the device holds.
        public virtual string GetDeviceEnumsText() => ItemOf(DeviceValue)?.Text;
        public override string GetDeviceEnumText() => GetDeviceEnumsText();
        public virtual void AttachEnumeration(global::DPI.Common.EnumerationDefinition p0) { EnumerationDefinition = p0; }
        public virtual object CurrentEnumDataValue { get; set; }
        public virtual object DeviceValue { get => base.DeviceValue; set => base.DeviceValue = value; }
        public virtual global::DPI.Common.EnumerationDefinition EnumerationDefinition { get; set; }
        // The enumeration item the user value stands for (the value may be the item itself); it follows the user value.
        public virtual global::DPI.Client.EnumItem GetCurrentDataItem() => CurrentEnumDataValue as global::DPI.Client.EnumItem;
        public virtual void SetEnumCurrentDataItem(object p0) { CurrentEnumDataValue = ItemOf(p0); }
        public override void SetUserValue(object p0) { CurrentEnumDataValue = ItemOf(p0); base.SetUserValue(p0); }
        private global::DPI.Client.EnumItem ItemOf(object value) => value as global::DPI.Client.EnumItem ?? (value == null ? null : global::System.Linq.Enumerable.FirstOrDefault(Enumeration ?? new global::DPI.Client.Enumeration(), e => e.Value?.ToString() == value.ToString()));
    }
    public partial class XTERS232Mode
    {
        public XTERS232Mode() { }
        public virtual int ID { get; set; }
        public virtual string Label { get; set; }
        public static global::System.Collections.Generic.List<global::DPI.Data.XTERS232Mode> XTERS232Modes(object p0) => new global::System.Collections.Generic.List<global::DPI.Data.XTERS232Mode>();
    }
    public partial class XTERS232Setting
    {
        public XTERS232Setting() { }
        public virtual string BaudRate { get; set; }
        public virtual bool BluetoothCOMPort { get; set; }
        public virtual string ComPort { get; set; }
        public virtual string Delay { get; set; }
        public virtual string ID { get; set; }
        public virtual int Mode { get; set; }
        public virtual string OperatorID { get; set; }
        public virtual string Parity { get; set; }
        public virtual global::DPI.Data.State State { get; set; }
        public virtual string StopBit { get; set; }
        public virtual string UserName { get; set; }
    }
    public partial class XTERS232User
    {
        public XTERS232User() { }
        public virtual int ID { get; set; }
        public static global::DPI.Util.ObservableCollectionEx<global::DPI.Data.XTERS232User> XTERS232Users(object p0) => default;
    }
}
