// Stand-in for DPI.Windows (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.Windows
{
    public partial class Children
    {
        public Children() { }
        public virtual global::System.Collections.Generic.List<object> Childrens { get; set; }
        public virtual object FirstOrDefault() => Childrens != null && Childrens.Count > 0 ? Childrens[0] : null;
    }
    public partial class DatabaseDirectoryNode : global::DPI.Windows.DeviceNode, global::DPI.Windows.INode
    {
        public DatabaseDirectoryNode() { }
        public virtual string Acceleration { get; set; }
        public virtual void AddChild(object p0) { Childrens = global::DPI.Windows.NodeChildren.Add(Childrens, p0, this); }
        public virtual object Address { get; set; }
        public virtual string BaudRate { get; set; }
        public virtual global::System.Collections.Generic.List<global::DPI.Windows.INode> Childrens { get; set; }
        public virtual string ComPort { get; set; }
        public virtual string Delay { get; set; }
        public virtual global::DPI.Common.DeviceTag DeviceTag { get; set; }
        public virtual string DisplayString { get; set; }
        public virtual void Dispose() { }
        public virtual global::System.Guid Guid { get; set; }
        public virtual global::System.Windows.Media.ImageSource Icon { get; set; }
        public virtual string ID { get; set; }
        public virtual string IPAddress { get; set; }
        public virtual string IPPort { get; set; }
        public virtual bool IsDTM { get; set; }
        public virtual bool IsEncrypted { get; set; }
        public virtual bool IsExpanded { get; set; }
        public virtual bool IsMultidropEnabled { get; set; }
        public virtual bool IsSchedulerEnabled { get; set; }
        public virtual bool IsSelected { get; set; }
        public virtual bool IsSupported { get; set; }
        public virtual string Label { get; set; }
        public virtual string MasterType { get; set; }
        public virtual int Mode { get; set; }
        public virtual string MultiplexerAddressRange { get; set; }
        public virtual string Name { get; set; }
        public virtual string Parity { get; set; }
        public virtual int PrimaryKey { get; set; }
        public virtual void RemoveChild(object p0) { Childrens?.Remove(p0 as global::DPI.Windows.INode); }
        public virtual string StopBit { get; set; }
        public virtual object Type { get; set; }
        public virtual string UserName { get; set; }
    }
    public partial class DataBaseNode : global::DPI.Windows.Node
    {
        public DataBaseNode() { }
        public virtual void AddChild(global::DPI.Windows.DeviceNode p0) { Childrens = global::DPI.Windows.NodeChildren.Add(Childrens, p0, this); }
    }
    public enum DeviceMode { Poll }
    public partial class DeviceNode : global::DPI.Windows.Node, global::DPI.Windows.INode
    {
        public DeviceNode() { }
        public DeviceNode(global::DPI.Common.DeviceIdentity p0) { DeviceInfo = p0; }
        public virtual string Acceleration { get; set; }
        public virtual void AddChild(object p0) { Childrens = global::DPI.Windows.NodeChildren.Add(Childrens, p0, this); }
        public virtual object Address { get; set; }
        public virtual string BaudRate { get; set; }
        public virtual global::System.Windows.Media.ImageSource CustomIcon { get; set; }
        public virtual string Delay { get; set; }
        public virtual global::DPI.Common.DeviceIdentity DeviceInfo { get; set; }
        public virtual global::DPI.Common.DeviceTag DeviceTag { get; set; }
        public virtual void Dispose() { }
        public virtual global::System.Guid Guid { get; set; }
        public virtual global::System.Windows.Media.ImageSource Icon { get; set; }
        public virtual global::System.Windows.Media.ImageSource Icon2 { get; set; }
        public virtual string ID { get; set; }
        public virtual string IPAddress { get; set; }
        public virtual string IPPort { get; set; }
        public virtual bool IsDBDeviceOpened { get; set; }
        public virtual bool IsDTM { get; set; }
        public virtual bool IsEncrypted { get; set; }
        public virtual bool IsExpanded { get; set; }
        public virtual bool IsMultidropEnabled { get; set; }
        public virtual bool IsSchedulerEnabled { get; set; }
        public virtual bool IsSelected { get; set; }
        public virtual bool IsSupported { get; set; }
        public virtual bool IsWidgetLoaded { get; set; }
        public virtual string Label { get; set; }
        public virtual string MasterType { get; set; }
        public virtual int Mode { get; set; }
        public virtual string MultiplexerAddressRange { get; set; }
        public virtual string Parity { get; set; }
        public virtual int PrimaryKey { get; set; }
        public virtual string ProtocolTag { get; set; }
        public virtual void RemoveChild(object p0) { Childrens?.Remove(p0 as global::DPI.Windows.INode); }
        public virtual string StopBit { get; set; }
        public virtual string SubGroupName { get; set; }
        public virtual object Type { get; set; }
        public virtual string UserName { get; set; }
    }
    public enum FieldConnectionType { ModbusSerialRTU, ModbusSerialRTUSlave, XTERS232SerialRS232, RTSACPSerial, HARTSerialBell202, Multiplexer, ModbusTCP, ModbusBluetooth, XTERS232Bluetooth, RTSACPBluetooth, XTERS232Ethernet, RTSACPWIFI, NIFF }
    public partial interface INode
    {
        string Acceleration { get; set; }
        void AddChild(object p0);
        object Address { get; }
        string BaudRate { get; set; }
        global::System.Collections.Generic.List<global::DPI.Windows.INode> Childrens { get; set; }
        string ComPort { get; set; }
        string Delay { get; set; }
        global::DPI.Common.DeviceTag DeviceTag { get; set; }
        string DisplayString { get; set; }
        void Dispose();
        global::System.Guid Guid { get; }
        global::System.Windows.Media.ImageSource Icon { get; set; }
        string ID { get; }
        string IPAddress { get; set; }
        string IPPort { get; set; }
        bool IsDTM { get; set; }
        bool IsEncrypted { get; set; }
        bool IsExpanded { get; set; }
        bool IsMultidropEnabled { get; set; }
        bool IsSchedulerEnabled { get; set; }
        bool IsSelected { get; set; }
        bool IsSupported { get; set; }
        string Label { get; set; }
        string MasterType { get; set; }
        int Mode { get; set; }
        string MultiplexerAddressRange { get; set; }
        string Name { get; set; }
        string Parity { get; set; }
        int PrimaryKey { get; }
        void RemoveChild(object p0);
        string StopBit { get; set; }
        object Type { get; }
        string UserName { get; set; }
    }
    public partial class IOPeriPheralNode : global::DPI.Windows.Node, global::DPI.Windows.INode
    {
        public IOPeriPheralNode() { }
        public virtual string Acceleration { get; set; }
        public virtual void AddChild(object p0) { Childrens = global::DPI.Windows.NodeChildren.Add(Childrens, p0, this); }
        public virtual object Address { get; set; }
        public virtual string BaudRate { get; set; }
        public virtual object BluetoothCOMPort { get; set; }
        public virtual global::DPI.Common.NamedProperties ConnectionProperties { get; set; }
        public virtual string Delay { get; set; }
        public virtual global::DPI.Common.DeviceTag DeviceTag { get; set; }
        public virtual void Dispose() { }
        public virtual global::System.Guid Guid { get; set; }
        public virtual global::System.Windows.Media.ImageSource Icon { get; set; }
        public virtual string ID { get; set; }
        public virtual string IPAddress { get; set; }
        public virtual string IPPort { get; set; }
        public virtual bool IsDTM { get; set; }
        public virtual bool IsEncrypted { get; set; }
        public virtual bool IsExpanded { get; set; }
        public virtual bool IsMultidropEnabled { get; set; }
        public virtual bool IsPowerModeEnabled { get; set; }
        public virtual bool IsSchedulerEnabled { get; set; }
        public virtual bool IsSelected { get; set; }
        public virtual bool IsSupported { get; set; }
        public virtual string Label { get; set; }
        public virtual string Label2 { get; set; }
        public virtual string MasterType { get; set; }
        public virtual int Mode { get; set; }
        public virtual string MultiplexerAddressRange { get; set; }
        public virtual string OperatorID { get; set; }
        public virtual string Parity { get; set; }
        public virtual int PrimaryKey { get; set; }
        public virtual void RemoveChild(object p0) { Childrens?.Remove(p0 as global::DPI.Windows.INode); }
        public virtual string StopBit { get; set; }
        public virtual object Type { get; set; }
        public virtual string UserLevel { get; set; }
        public virtual string UserName { get; set; }
        public virtual string UserPassword { get; set; }
    }
    public partial class NetworkTopologyModel
    {
        public NetworkTopologyModel() { }
        public static global::DPI.Windows.INode CreateNode(object p0, global::System.Type p1, object p2, object p3, string p4, object p5, object p6, string p7, string p8, string p9, object p10) => default;
        public static global::DPI.Windows.IOPeriPheralNode CreateNode(global::DPI.Localization.IResourceProvider p0, global::System.Type p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8, object p9, object p10, string p11, object p12) => default;
        public static global::DPI.Windows.IOPeriPheralNode CreateNode(global::DPI.Localization.IResourceProvider p0, global::System.Type p1, object p2, string p3, string p4, object p5, string p6, object p7, string p8, string p9, object p10, string p11, string p12, string p13, bool p14, string p15) => default;
        public static global::DPI.Windows.IOPeriPheralNode CreateNode(global::DPI.Localization.IResourceProvider p0, global::System.Type p1, object p2, string p3, string p4, object p5, string p6, object p7, string p8, string p9, object p10, string p11, string p12, string p13, bool p14) => default;
        public static global::DPI.Windows.INode CreateNode(global::DPI.Localization.IResourceProvider p0, global::System.Type p1, object p2, object p3, object p4, string p5, object p6) => default;
        public static global::DPI.Windows.INode CreateNode(global::DPI.Localization.IResourceProvider p0, global::System.Type p1, string p2, object p3, string p4, string p5) => default;
        public static global::DPI.Windows.IOPeriPheralNode CreateNode(global::DPI.Localization.IResourceProvider p0, global::System.Type p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8, string p9) => default;
        public static global::DPI.Windows.IOPeriPheralNode CreateRTSACPNode(object p0, global::System.Type p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8, object p9, object p10, object p11, string p12) => default;
        public static global::DPI.Windows.IOPeriPheralNode CreateXTERS232Node(object p0, global::System.Type p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8, object p9, object p10, object p11, object p12, object p13, string p14) => default;
    }
    // The node members live in SOLRELIO.Windows.Node: code casts the same nodes to either name.
    public partial class Node : global::SOLRELIO.Windows.Node
    {
        public Node() { }
    }
    public partial class ProtocolNode
    {
        public ProtocolNode() { }
        public virtual object AddChild(global::DPI.Windows.INode p0) => default;
        public virtual string Label2 { get; set; }
    }
    public partial class SchedulerTask
    {
        public SchedulerTask() { }
    }
}
