// Stand-in for DPI.Client (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.Client
{
    public partial class AlarmBitMask
    {
        public AlarmBitMask() { }
        public virtual int ActuatorStatusReady { get; set; }
    }
    public partial class ApplicationFeatureManager : global::DPI.Client.IFeatureManager
    {
        public ApplicationFeatureManager() { }
        public virtual bool IsFeatureEnabled(string p0) => default;
        public virtual bool IsFeatureSetMatch(object p0) => default;
    }
    public partial class ClientFDADevice : global::DPI.Network.Device, global::DPI.Network.IDevice
    {
        public ClientFDADevice() { }
        public ClientFDADevice(global::DPI.Data.IDataSource p0) { _DataSource = DataSource = base.DataSource = p0 as global::DPI.Network.DataSource; }
        public virtual global::DPI.Network.DataSource _DataSource { get; set; }
        public virtual global::DPI.Localization.IResourceProvider _ResourceProvider { get; set; }
        public virtual global::System.Collections.Generic.List<object> _SubscriptionCollection { get; set; }
        public virtual object _SubscriptionLock { get; set; }
        public virtual global::System.Collections.Generic.List<global::DPI.Common.IVariable> _VariableCollection { get; set; }
        public virtual void AddSubscription(global::DPI.Client.IDeviceDataSubscription subscription) { (_SubscriptionCollection ?? (_SubscriptionCollection = new global::System.Collections.Generic.List<object>())).Add(subscription); }
        public virtual void AddWidget(global::DPI.UI.IWidgetController p0) { (WidgetCollection ?? (WidgetCollection = new global::System.Collections.Generic.List<global::DPI.UI.IWidgetController>())).Add(p0); }
        public virtual global::DPI.Client.AlarmBitMask AlarmBitMask { get; set; }
        public virtual void AuditLogEntry(object p0, object p1, string p2, string p3) { }
        public virtual void ClearSelectiveVariables(string KeyWordToSerach) { _VariableCollection?.RemoveAll(v => v.Name != null && v.Name.Contains(KeyWordToSerach)); }
        public virtual void ClearVariableCollection() { _VariableCollection?.Clear(); }
        public virtual void Close() { }
        public virtual global::DPI.Network.INetworkService ConnectionService { get; set; }
        public virtual global::DPI.ControlFactory ControlFactory { get; set; }
        public virtual global::DPI.Client.IDeviceDataSubscription CreateSubscription(string p0, object p1) => default;
        public virtual global::DPI.Network.DataSource DataSource { get; set; }
        public virtual global::DPI.Client.DeviceCommunicationStatus DeviceCommunicationStatus { get; set; }
        public virtual global::DPI.Configuration.DeviceConfiguration DeviceConfiguration { get; set; }
        public virtual string DeviceConfigurationPath { get; set; }
        public virtual object DeviceID { get; set; }
        public virtual string DeviceRegisterMappingPath { get; set; }
        public virtual void Disconnect() { }
        protected virtual void Dispose(bool isDisposable) { }
        public virtual void Dispose() { }
        public virtual global::DPI.Client.EsdStatusBitMask EsdStatusBitMask { get; set; }
        public virtual global::DPI.Client.FDADeviceConfiguration FDADeviceConfiguration { get; set; }
        public virtual string FDADeviceConfigurationPath { get; set; }
        public virtual global::DPI.FeatureManager FeatureManager { get; set; }
        public virtual dynamic GetCommunicationStatus() => base.GetCommunicationStatus();
        public virtual global::DPI.Common.EnumerationDefinition GetEnumeration(string p0) => default;
        public virtual global::DPI.Common.IValueFormatter GetFormatter(object p0) => default;
        // The device's variable of that name, made on first use.
        public virtual global::DPI.Common.IVariable GetOrCreateVariable(string p0)
        {
            if (_VariableCollection == null) _VariableCollection = new global::System.Collections.Generic.List<global::DPI.Common.IVariable>();
            var variable = _VariableCollection.Find(v => v.Name == p0);
            if (variable == null) _VariableCollection.Add(variable = new global::DPI.Client.DeviceVariable(p0));
            return variable;
        }
        public virtual global::DPI.UI.IWidgetController GetWidget(object p0) => WidgetCollection?.Find(w => w.Name == p0?.ToString());
        public virtual global::DPI.Common.DeviceIdentity Identity { get; set; }
        public virtual void Initialize() { }
        public virtual bool IsFeatureSetMatch(object p0) => default;
        public virtual void LaunchUseCase(object p0) { }
        public virtual void LoadWidget() { }
        public virtual void PausePolling() { }
        public virtual global::DPI.Client.PstStatusBitMask PstStatusBitMask { get; set; }
        public virtual global::DPI.Common.StatusCode Read(object p0, out object p1) { p1 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual global::DPI.Common.StatusCode Read(global::DPI.Common.OperationContext p0, global::DPI.Data.ItemCollection p1, out global::DPI.Data.ItemValueResultCollection p2, out global::DPI.Common.DiagnosticInfoCollection p3) { p2 = default; p3 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual global::DPI.Common.StatusCode Read(global::DPI.Common.OperationContext p0, global::DPI.Data.Item p1, out global::DPI.Data.ItemValueResult p2, out global::DPI.Common.DiagnosticInfo p3) { p2 = default; p3 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual global::DPI.Network.Read Read(global::DPI.Common.OperationContext p0, global::DPI.Data.ItemCollection p1, out global::DPI.Data.ItemValueResultCollection p2, out global::DPI.Common.DiagnosticInfoCollection p3, int p4) { p2 = default; p3 = default; return default; }
        public virtual global::System.IAsyncResult ReadAsync(global::DPI.Common.OperationContext context, global::DPI.Data.ItemCollection itemsToRead, global::DPI.Client.DeviceReadCallback deviceReadcallback) => default;
        public virtual string RegisterMappingFileName { get; set; }
        // Each result's value goes to the variable of its item's name.
        protected virtual void UpdateVariableCollection(global::DPI.Data.ItemResultCollection resultCollection)
        {
            foreach (global::DPI.Data.ItemValueResult result in resultCollection)
            {
                GetOrCreateVariable(result.Name)?.UpdateValue(result.Value);
            }
        }
        public virtual string RegisterMappingSchemaFileName { get; set; }
        public virtual void RemoveAllWidgets() { WidgetCollection?.Clear(); }
        public virtual void RemoveControl(object p0) { }
        public virtual void RemoveSubscription(global::DPI.Client.IDeviceDataSubscription p0) { _SubscriptionCollection?.Remove(p0); }
        public virtual void RemoveWidget(string p0) { WidgetCollection?.RemoveAll(w => w.Name == p0); }
        public virtual string ReportTemplateFilePath { get; set; }
        public virtual global::DPI.Localization.IResourceProvider ResourceProvider { get; set; }
        public virtual global::DPI.Windows.INode Rootnode { get; set; }
        public virtual void SetCommunicationStatus(int status) => base.SetCommunicationStatus(status);
        public virtual void SetCommunicationStatus(global::DPI.Common.StatusCode status) => SetCommunicationStatus(unchecked((int)status.Code));
        public virtual global::DPI.Data.IDataSource Source { get; set; }
        public virtual void Stop() { }
        public virtual global::DPI.UI.IDPIContainer UnityContainer { get; set; }
        public virtual global::System.Collections.Generic.List<global::DPI.UI.IWidgetController> WidgetCollection { get; set; }
        public virtual string WidgetSetName { get; set; }
        public virtual string WindowName { get; set; }
        public virtual global::DPI.Common.StatusCode Write(object p0, object p1) => global::DPI.Common.StatusCode.Bad;
        public virtual global::DPI.Common.StatusCode Write(global::DPI.Common.OperationContext p0, global::DPI.Data.ItemValueCollection p1, out global::DPI.Data.ItemResultCollection p2, out global::DPI.Common.DiagnosticInfoCollection p3) { p2 = default; p3 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual global::DPI.Common.StatusCode Write(global::DPI.Common.OperationContext p0, global::DPI.Common.ItemValue p1, out global::DPI.Common.ItemResult p2, out global::DPI.Common.DiagnosticInfo p3) { p2 = default; p3 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual global::DPI.Network.Write Write(global::DPI.Common.OperationContext p0, global::DPI.Data.ItemValueCollection p1, out global::DPI.Data.ItemResultCollection p2, out global::DPI.Common.DiagnosticInfoCollection p3, int p4) { p2 = default; p3 = default; return default; }
        public virtual global::DPI.Common.StatusCode WriteFC100(global::DPI.Common.OperationContext p0, int p1, int p2, ref global::DPI.FWDResponseResult p3, out global::DPI.Common.DiagnosticInfo p4) { p4 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual global::DPI.Common.StatusCode WriteFC100Upgrade(global::DPI.Common.OperationContext p0, int p1, byte[] p2, int p3, bool p4, bool p5, ref global::DPI.FWDResponseResult p6, out global::DPI.Common.DiagnosticInfo p7) { p7 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual global::DPI.Common.StatusCode WriteFWDownloadItems(global::DPI.Common.OperationContext p0, byte p1, short p2, byte p3, int[] p4, out global::DPI.Common.DiagnosticInfoCollection p5) { p5 = default; return global::DPI.Common.StatusCode.Bad; }
    }
    public delegate void ClientNotificationDelegate(string message);
    // A device's communication status, which compares as its code. The codes are read through the status value (the part
    // names them where a DeviceCommunicationStatus property of its base hides the type).
    public partial struct DeviceCommunicationStatus
    {
        public int IsGood => 0;
        public int BadCommunicationError => 1;
        private readonly int _Code;
        public DeviceCommunicationStatus(int code) { _Code = code; }
        public static implicit operator int(global::DPI.Client.DeviceCommunicationStatus status) => status._Code;
        public static implicit operator global::DPI.Client.DeviceCommunicationStatus(int code) => new global::DPI.Client.DeviceCommunicationStatus(code);
    }
    public delegate void DeviceReadCallback(global::DPI.Client.ReadResponse response);
    public delegate void DeviceSubscriptionEventDelegate(object sender, global::DPI.UI.SubscriptionEvent eventArgs);
    // The items of an enumerated device value (MultiSelectComboBox reads it as an ObservableCollectionEx<EnumItem>).
    public partial class Enumeration : global::DPI.Util.ObservableCollectionEx<global::DPI.Client.EnumItem>
    {
        public Enumeration() { }
        public virtual bool Contains(string p0) => global::System.Linq.Enumerable.Any(this, e => e.Name == p0);
        public virtual void Dispose() { }
    }
    public partial class EnumItem
    {
        public EnumItem() { }
        public virtual global::DPI.Common.EnumItemDefinition EnumItemDefinition { get; set; }
        public virtual string Name { get; set; }
        public virtual int Position { get; set; }
        public virtual string Text { get; set; }
        public virtual object Value { get; set; }
    }
    public partial class EsdStatusBitMask
    {
        public EsdStatusBitMask() { }
        public virtual int EsdInprogrssNone { get; set; }
    }
    public partial class FDADeviceConfiguration
    {
        public FDADeviceConfiguration() { }
        public virtual object GetDataItemTag(object p0) => default;
        public virtual global::DPI.Common.EnumerationDefinition GetEnumeration(string p0) => default;
        public virtual global::DPI.Util.Section GetSection(string p0) => default;
    }
    public partial class FDAVariableDefinition : global::DPI.Common.VariableDefinition
    {
        public FDAVariableDefinition() { }
        public virtual global::System.Collections.Generic.List<global::PRINENOR.IConfigurationElement> Children { get; set; }
        public virtual string Name { get; set; }
    }
    public partial class FFPollingView
    {
        public FFPollingView() { }
        public FFPollingView(global::DPI.UI.IDPIContainer p0, global::Microsoft.Practices.Composite.Events.IEventAggregator p1, global::DPI.Localization.IResourceProvider p2, global::DPI.Windows.IOPeriPheralNode p3) { }
    }
    public partial class HartPollingView
    {
        public HartPollingView() { }
        public HartPollingView(global::DPI.UI.IDPIContainer p0, global::Microsoft.Practices.Composite.Events.IEventAggregator p1, global::DPI.Localization.IResourceProvider p2, global::DPI.Windows.IOPeriPheralNode p3) { }
    }
    public partial interface IDeviceDataSubscription
    {
        void AddItem(global::DPI.Data.Item item);
        event global::DPI.Client.DeviceSubscriptionEventDelegate DeviceSubscriptionEvent;
        global::DPI.Data.ItemCollection GetItems();
        string IncludeIf { get; }
        bool IsActive { get; set; }
        bool IsExceptional { get; set; }
        bool IsSNAPON { get; set; }
        bool IsUpdatedOnce { get; }
        string Name { get; }
        object Priority { get; set; }
        object PublishingInterval { get; set; }
        void RemoveItem(string p0);
        global::DPI.Data.ItemResultCollection ResultCollection { get; }
        void Subscribe();
        void Unsubscribe();
        object UpdateOneTime { get; set; }
    }
    public partial interface IFeatureManager
    {
        bool IsFeatureEnabled(string p0);
        bool IsFeatureSetMatch(object p0);
    }
    public partial class ItemIdentifier
    {
        public ItemIdentifier() { }
        public virtual string Name { get; set; }
    }
    public partial class LineSelectDefinition : global::DPI.Common.ControlDefinition
    {
        public LineSelectDefinition() { }
    }
    public partial class ModbusPollingView
    {
        public ModbusPollingView() { }
        public ModbusPollingView(global::DPI.UI.IDPIContainer p0, global::Microsoft.Practices.Composite.Events.IEventAggregator p1, global::DPI.Localization.IResourceProvider p2, global::DPI.Windows.IOPeriPheralNode p3) { }
    }
    public partial class PstStatusBitMask
    {
        public PstStatusBitMask() { }
        public virtual int None { get; set; }
    }
    public partial class ReadResponse
    {
        public ReadResponse() { }
        public virtual global::DPI.Data.ItemResultCollection ResultCollection { get; set; }
        public virtual global::DPI.Common.StatusCode Status { get; set; }
    }
    public partial class ReportTemplateDefinition
    {
        public ReportTemplateDefinition() { }
        public virtual string ReportTemplatePath { get; set; }
    }
    public partial class ResultItemsEventArgs : global::System.EventArgs
    {
        public ResultItemsEventArgs() { }
        public virtual global::DPI.Data.ItemResultCollection ItemResultCollection { get; set; }
    }
    public partial class ResultValueItemsEventArgs : global::System.EventArgs
    {
        public ResultValueItemsEventArgs() { }
        public virtual global::DPI.Client.ReadResponse Response { get; set; }
    }
    public partial class Rootnode
    {
        public Rootnode() { }
        public virtual global::System.Collections.Generic.List<object> Childrens { get; set; }
    }
    public partial class ScanBluetoothView
    {
        public ScanBluetoothView() { }
        public ScanBluetoothView(global::DPI.UI.IDPIContainer p0, global::Microsoft.Practices.Composite.Events.IEventAggregator p1, global::DPI.Localization.IResourceProvider p2, global::DPI.Windows.IOPeriPheralNode p3) { }
    }
    public partial class SelectDefinition : global::DPI.Common.ControlDefinition
    {
        public SelectDefinition() { }
    }
    public partial class VAClientConstants
    {
        public VAClientConstants() { }
        public static string EFSCurveWidget { get; set; }
        public static string LoadEFSCurveProfile { get; set; }
        public static string LoadPSTProfile { get; set; }
        public static string PSTCurveWidget { get; set; }
        public static string UploadProfileOperation { get; set; }
        public static string UploadXTERS232TorqueCurveOperation { get; set; }
        public static string VA_FSTArchivePauseTime { get; set; }
        public static string VA_FSTArchiveStartPosition { get; set; }
        public static string VA_FSTPauseTime { get; set; }
        public static string VA_FSTStartPosition { get; set; }
        public static string XTERS232TorqueCurveDataPointsTableLayout { get; set; }
        public static string XTERS232TorqueCurveGraphLayout { get; set; }
        public static string XTERS232TorqueCurveInformationTableLayout { get; set; }
        public static string XTERS232TorqueCurveWidget { get; set; }
    }
    public partial class WaveSelectDefinition : global::DPI.Common.ControlDefinition
    {
        public WaveSelectDefinition() { }
    }
    public partial class XTERS232PollingView
    {
        public XTERS232PollingView() { }
        public XTERS232PollingView(global::DPI.UI.IDPIContainer p0, global::Microsoft.Practices.Composite.Events.IEventAggregator p1, global::DPI.Localization.IResourceProvider p2, global::DPI.Windows.IOPeriPheralNode p3) { }
    }
}
