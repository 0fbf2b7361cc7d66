// Stand-in for DPI.Network (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.Network
{
    public partial class AMSPhysicalNetwork
    {
        public AMSPhysicalNetwork() { }
        public virtual string AMSServer { get; set; }
        public virtual string KEY { get; set; }
        public virtual string Kind { get; set; }
        public virtual string Name { get; set; }
        public virtual object NetworkId { get; set; }
    }
    public enum CommunicationStatus { Up, Online, Good, CommunicationOK, Success, Active, InActive, Uploading, Succeeded, Ok, Bad, Normal, DONE_OK, DeviceNotConnected, DeviceConnected, DONE_NOT_OK }
    public partial class DashBoardControlDefinition
    {
        public DashBoardControlDefinition() { }
        public virtual string IncludeIf { get; set; }
        public virtual string Name { get; set; }
        public virtual global::System.Collections.Generic.List<string> VisibleIf { get; set; }
    }
    public partial class DataSource : global::DPI.Data.IDataSource
    {
        public DataSource() { }
        public virtual object Channel { get; set; }
        public virtual string ConfigurationPath { get; set; }
        public virtual global::DPI.Common.NamedProperties ConnectionProperties { get; set; }
        public virtual object Device { get; set; }
        public virtual void Disconnect() { }
        public virtual void Dispose() { }
        public virtual void DisposeRequestQueue() { }
        public virtual global::DPI.Common.DiagnosticInfo ExecuteTask(string p0) => default;
        public virtual global::DPI.Common.DiagnosticInfo ExecuteTask(string p0, bool p1) => default;
        // The status last set (an int, at first: not connected); callers compare it with ints and with the status enums.
        public virtual dynamic GetCommunicationStatus() => _communicationStatus;
        private int _communicationStatus = (int)global::DPI.Network.CommunicationStatus.DeviceNotConnected;
        public virtual object GetData(string p0, int p1, int p2) => default;
        public virtual int GetDataLength(string p0) => default;
        public virtual object GetRegisterValue(byte[] p0, string p1) => default;
        public virtual global::DPI.UI.DPITask GetTask(string p0) => default;
        public virtual global::DPI.DPITaskStatus GetTaskStatus(string p0) => default;
        public virtual global::DPI.Common.DeviceIdentity Identity { get; set; }
        public virtual bool? IsDeviceAvilable(string p0, bool p1) => default;
        public virtual void PausePolling() { }
        public virtual global::DPI.Common.StatusCode Read(global::DPI.Common.OperationContext p0, object p1, out global::DPI.Data.ItemValueResult p2, out global::DPI.Common.DiagnosticInfoCollection p3) { p2 = default; p3 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual global::DPI.Common.StatusCode Read(global::DPI.Common.OperationContext p0, object p1, out global::DPI.Data.ItemValueResult p2, out global::DPI.Common.DiagnosticInfo p3) { p2 = default; p3 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual global::DPI.Common.StatusCode Read(global::DPI.Common.OperationContext context, global::DPI.Data.ItemCollection itemsToRead, out global::DPI.Data.ItemValueResultCollection itemValues, out global::DPI.Common.DiagnosticInfoCollection diagnosticInfos) { itemValues = null; diagnosticInfos = null; return global::DPI.Common.StatusCode.Bad; }
        // Not connected: no read is issued, so the callback is never called.
        public virtual global::System.IAsyncResult ReadAsync(global::DPI.Common.OperationContext context, global::DPI.Data.ItemCollection itemsToRead, global::DPI.Client.DeviceReadCallback deviceReadCallback) => null;
        public virtual void SetCommunicationStatus(int status) { _communicationStatus = status; }
        public virtual bool StartPolling(string p0) => default;
        public virtual void Stop() { }
        public virtual void StopPolling() { }
        public virtual void StopTask(string p0) { }
        public virtual void UpdateAutoStopStatus(bool p0) { }
        public virtual void UpdateOneTimeReadStatus(bool p0) { }
        public static void UpdateWidgetInfo(string p0, global::DPI.Common.WidgetType p1, string p2) { }
        public virtual global::DPI.Common.StatusCode Write(global::DPI.Common.OperationContext context, global::DPI.Common.ItemValue itemValue, out global::DPI.Common.ItemResult itemResult, out global::DPI.Common.DiagnosticInfo diagnosticInfo) { itemResult = null; diagnosticInfo = null; return global::DPI.Common.StatusCode.Bad; }
        public virtual void WriteRDMMapToDevice() { }
    }
    public partial class Device : global::DPI.Core.DPIBase, global::DPI.Network.IDevice
    {
        public Device() { }
        public static void AddSubscription(global::DPI.Client.IDeviceDataSubscription p0) { }
        public virtual void AuditLogEntry(object p0, object p1, string p2, string p3) { }
        public virtual void ClearSelectiveVariables(string KeyWordToSerach) { }
        public virtual void ClearVariableCollection() { }
        public virtual void Close() { }
        public virtual global::DPI.ControlFactory ControlFactory { get; set; }
        public virtual global::DPI.Network.DataSource DataSource { get; set; }
        public virtual global::DPI.Configuration.DeviceConfiguration DeviceConfiguration { get; set; }
        public virtual void Disconnect() { }
        public virtual global::DPI.Client.FDADeviceConfiguration FDADeviceConfiguration { get; set; }
        // The status last set (an int); callers compare it with ints and with several status enums.
        public virtual dynamic GetCommunicationStatus() => _communicationStatus;
        private int _communicationStatus;
        public virtual global::DPI.Common.IVariable GetOrCreateVariable(string p0) => default;
        public virtual global::DPI.Common.DeviceIdentity Identity { get; set; }
        public virtual bool IsFeatureSetMatch(object p0) => default;
        public virtual void LaunchUseCase(object p0) { }
        public virtual global::DPI.Common.StatusCode Read(object p0, out object p1) { p1 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual global::DPI.Common.StatusCode Read(global::DPI.Common.OperationContext p0, global::DPI.Data.ItemCollection p1, out global::DPI.Data.ItemValueResultCollection p2, out global::DPI.Common.DiagnosticInfoCollection p3) { p2 = default; p3 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual global::DPI.Common.StatusCode Read(global::DPI.Common.OperationContext p0, global::DPI.Data.ItemCollection p1, out global::SOLRELIO.Data.ItemValueResultCollection p2, out global::SOLRELIO.Common.DiagnosticInfoCollection p3) { p2 = default; p3 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual global::DPI.Common.StatusCode Read(global::DPI.Common.OperationContext p0, global::DPI.Data.Item p1, out global::DPI.Data.ItemValueResult p2, out global::DPI.Common.DiagnosticInfo p3) { p2 = default; p3 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual global::DPI.Network.Read Read(global::DPI.Common.OperationContext p0, global::DPI.Data.ItemCollection p1, out global::DPI.Data.ItemValueResultCollection p2, out global::DPI.Common.DiagnosticInfoCollection p3, int p4) { p2 = default; p3 = default; return default; }
        public virtual void RemoveControl(object p0) { }
        public static void RemoveSubscription(global::DPI.Client.IDeviceDataSubscription p0) { }
        public virtual global::DPI.Localization.IResourceProvider ResourceProvider { get; set; }
        public virtual void SetCommunicationStatus(int status) { _communicationStatus = status; }
        public virtual void SetCommunicationStatus(global::DPI.Common.StatusCode status) => SetCommunicationStatus(unchecked((int)status.Code));
        public virtual void SetCommunicationStatus(global::DPI.Network.CommunicationStatus status) => SetCommunicationStatus((int)status);
        public virtual void Stop() { }
        public virtual global::System.Collections.Generic.List<global::DPI.UI.IWidgetController> WidgetCollection { get; set; }
        public virtual string WidgetSetName { get; set; }
        public static string WindowName { get; set; }
        public virtual global::DPI.Common.StatusCode Write(global::DPI.Common.OperationContext p0, global::DPI.Data.ItemValueCollection p1, out global::DPI.Data.ItemResultCollection p2, out global::DPI.Common.DiagnosticInfoCollection p3) { p2 = default; p3 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual global::DPI.Common.StatusCode Write(object p0, object p1) => global::DPI.Common.StatusCode.Bad;
        public virtual global::DPI.Common.StatusCode Write(global::DPI.Common.OperationContext p0, global::DPI.Common.ItemValue p1, out global::DPI.Common.ItemResult p2, out global::DPI.Common.DiagnosticInfo p3) { p2 = default; p3 = default; return global::DPI.Common.StatusCode.Bad; }
        // Object (frame) reads and writes of the EOL tool.
        public virtual global::DPI.Common.StatusCode Read(global::DPI.Common.OperationContext p0, global::DPI.Common.ObjectItemCollection p1, out global::DPI.Data.ItemValueResultCollection p2, out global::DPI.Common.DiagnosticInfoCollection p3) { p2 = default; p3 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual global::DPI.Common.StatusCode Write(global::DPI.Common.OperationContext p0, global::DPI.Common.ObjectItemCollection p1, out global::DPI.Data.ItemValueResultCollection p2, out global::DPI.Common.DiagnosticInfoCollection p3) { p2 = default; p3 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual global::DPI.Network.Write Write(global::DPI.Common.OperationContext p0, global::DPI.Data.ItemValueCollection p1, out global::DPI.Data.ItemResultCollection p2, out global::DPI.Common.DiagnosticInfoCollection p3, int p4) { p2 = default; p3 = default; return default; }
        public virtual global::DPI.Common.StatusCode WriteFC100(global::DPI.Common.OperationContext p0, int p1, int p2, ref global::DPI.FWDResponseResult p3, out global::DPI.Common.DiagnosticInfo p4) { p4 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual global::DPI.Common.StatusCode WriteFC100Upgrade(global::DPI.Common.OperationContext p0, int p1, byte[] p2, int p3, bool p4, bool p5, ref global::DPI.FWDResponseResult p6, out global::DPI.Common.DiagnosticInfo p7) { p7 = default; return global::DPI.Common.StatusCode.Bad; }
        public virtual global::DPI.Common.StatusCode WriteFWDownloadItems(global::DPI.Common.OperationContext p0, byte p1, short p2, byte p3, int[] p4, out global::DPI.Common.DiagnosticInfoCollection p5) { p5 = default; return global::DPI.Common.StatusCode.Bad; }
    }
    public partial interface IDevice
    {
        void AuditLogEntry(object p0, object p1, string p2, string p3);
        void ClearSelectiveVariables(string KeyWordToSerach);
        void ClearVariableCollection();
        void Close();
        global::DPI.ControlFactory ControlFactory { get; }
        global::DPI.Network.DataSource DataSource { get; }
        global::DPI.Configuration.DeviceConfiguration DeviceConfiguration { get; }
        void Disconnect();
        global::DPI.Client.FDADeviceConfiguration FDADeviceConfiguration { get; }
        dynamic GetCommunicationStatus();
        global::DPI.Common.IVariable GetOrCreateVariable(string p0);
        global::DPI.Common.DeviceIdentity Identity { get; }
        bool IsFeatureSetMatch(object p0);
        void LaunchUseCase(object p0);
        global::DPI.Common.StatusCode Read(object p0, out object p1);
        global::DPI.Common.StatusCode Read(global::DPI.Common.OperationContext p0, global::DPI.Data.ItemCollection p1, out global::DPI.Data.ItemValueResultCollection p2, out global::DPI.Common.DiagnosticInfoCollection p3);
        global::DPI.Common.StatusCode Read(global::DPI.Common.OperationContext p0, global::DPI.Data.ItemCollection p1, out global::SOLRELIO.Data.ItemValueResultCollection p2, out global::SOLRELIO.Common.DiagnosticInfoCollection p3);
        global::DPI.Common.StatusCode Read(global::DPI.Common.OperationContext p0, global::DPI.Data.Item p1, out global::DPI.Data.ItemValueResult p2, out global::DPI.Common.DiagnosticInfo p3);
        global::DPI.Network.Read Read(global::DPI.Common.OperationContext p0, global::DPI.Data.ItemCollection p1, out global::DPI.Data.ItemValueResultCollection p2, out global::DPI.Common.DiagnosticInfoCollection p3, int p4);
        void RemoveControl(object p0);
        global::DPI.Localization.IResourceProvider ResourceProvider { get; }
        void SetCommunicationStatus(int status);
        void SetCommunicationStatus(global::DPI.Common.StatusCode status);
        void SetCommunicationStatus(global::DPI.Network.CommunicationStatus status);
        void Stop();
        global::System.Collections.Generic.List<global::DPI.UI.IWidgetController> WidgetCollection { get; }
        string WidgetSetName { get; }
        global::DPI.Common.StatusCode Write(object p0, object p1);
        global::DPI.Common.StatusCode Write(global::DPI.Common.OperationContext p0, global::DPI.Data.ItemValueCollection p1, out global::DPI.Data.ItemResultCollection p2, out global::DPI.Common.DiagnosticInfoCollection p3);
        global::DPI.Network.Write Write(global::DPI.Common.OperationContext p0, global::DPI.Data.ItemValueCollection p1, out global::DPI.Data.ItemResultCollection p2, out global::DPI.Common.DiagnosticInfoCollection p3, int p4);
        global::DPI.Common.StatusCode WriteFC100(global::DPI.Common.OperationContext p0, int p1, int p2, ref global::DPI.FWDResponseResult p3, out global::DPI.Common.DiagnosticInfo p4);
        global::DPI.Common.StatusCode WriteFC100Upgrade(global::DPI.Common.OperationContext p0, int p1, byte[] p2, int p3, bool p4, bool p5, ref global::DPI.FWDResponseResult p6, out global::DPI.Common.DiagnosticInfo p7);
        global::DPI.Common.StatusCode WriteFWDownloadItems(global::DPI.Common.OperationContext p0, byte p1, short p2, byte p3, int[] p4, out global::DPI.Common.DiagnosticInfoCollection p5);
    }
    public partial interface IDeviceFinder
    {
        long GetCurrentPollAddress();
        global::DPI.Common.DeviceIdentifierList GetDeviceList();
        global::DPI.Common.DiagnosticInfoCollection GetErrors();
        int GetMuxCount();
        bool IsInProgress();
        void Stop();
        void UpdateProgress(bool p0);
    }
    public partial interface INetworkService
    {
        global::DPI.Common.DiagnosticInfo ConnectDevice(object p0, ref global::DPI.Common.IDataSourceConnector p1);
        void DisconnectClient(string p0);
        void DisconnectDevice(string p0);
        global::System.Collections.Generic.List<string> GetPolledDeviceList(object p0);
        global::DPI.Common.DiagnosticInfo IsComPortFree(object p0);
        event global::System.Func<string, bool> OnClientActiveNotification;
        event global::DPI.Client.ClientNotificationDelegate OnClientNotification;
        event global::SOLRELIO.DeviceStatusUpdateDelegate OnDeviceStatusNotification;
        event global::DPI.ItemValueResultUpdateDelegate OnItemValueResultNotification;
        event global::System.Action<global::DPI.Common.NamedProperties, global::DPI.Common.IOBuffer> OnTrafficUpdatedEvent;
        event global::DPI.ValueChangeDelegate OnValueChangeNotification;
        global::DPI.Common.DiagnosticInfo Poll(object p0, ref global::DPI.Network.IDeviceFinder p1);
        global::DPI.Common.IPreferenceSettingModel PreferenceSettingModel { get; }
        void ReConnect();
        global::DPI.Common.DiagnosticInfo Reset(object p0, ref global::DPI.Network.IDeviceFinder p1);
    }
    public enum NetworkMode { TCP, Modbus, OpticalModbus, Rdm }
    // Port protocols, compared with a node's int Mode (values are the stand-in's positions).
    public static partial class Protocol
    {
        public const int HART = 0, ModbusTCP = 1, XTERS232 = 2, Modbus = 4, RS232 = 5, RTSACP = 6, Bluetooth = 7, XTERS232OverBluetooth = 8, ModbusOverBluetooth = 9, RTSACPOverBluetooth = 10;
    }
    public enum PSTStartStatus { PST_InProgress, PST_Failed, PST_Passed }
    public enum PSTStatus { PST_Done, PST_FAIL, PST_FAIL_STOP }
    public partial class Read
    {
        public Read() { }
        public virtual object Code { get; set; }
    }
    public partial class StringTemplate
    {
        public StringTemplate() { }
        public StringTemplate(string p0) { _template = p0; }
        private readonly string _template;
        private readonly global::System.Collections.Generic.Dictionary<string, string> _attributes = new global::System.Collections.Generic.Dictionary<string, string>();
        // StringTemplate's plain form: $name$ renders the attribute(s) set under that name, an unset one renders empty.
        public virtual void SetAttribute(string p0, string p1) { _attributes[p0] = _attributes.TryGetValue(p0, out string v) ? v + p1 : p1; }
        public override string ToString() => global::System.Text.RegularExpressions.Regex.Replace(_template ?? string.Empty, @"\$(\w+)\$", m => _attributes.TryGetValue(m.Groups[1].Value, out string v) ? v : string.Empty);
    }
    public partial class Write : global::DPI.Common.StatusCode
    {
        public Write() { }
        public virtual object Code { get; set; }
    }
    public enum XTEProfileType { OpenOnly, OpenAndClose, FullStroke }
}
