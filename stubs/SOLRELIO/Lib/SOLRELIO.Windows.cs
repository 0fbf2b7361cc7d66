// Stand-in for SOLRELIO.Windows (SOLRELIO library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace SOLRELIO.Windows
{
    public partial interface INode
    {
        object Acceleration { get; set; }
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
        object IPAddress { get; set; }
        object IPPort { get; set; }
        bool IsDTM { get; set; }
        bool IsEncrypted { get; set; }
        bool IsExpanded { get; set; }
        bool IsMultidropEnabled { get; set; }
        bool IsSchedulerEnabled { get; set; }
        bool IsSelected { get; set; }
        bool IsSupported { get; set; }
        string Label { get; set; }
        object MasterType { get; set; }
        int Mode { get; set; }
        string MultiplexerAddressRange { get; set; }
        string Name { get; set; }
        string Parity { get; set; }
        string PrimaryKey { get; }
        void RemoveChild(object p0);
        string StopBit { get; set; }
        object Type { get; }
        string UserName { get; set; }
    }
    public partial class ComputerNode
    {
        public ComputerNode() { }
    }
    public partial class NamedProperties : global::System.Collections.Generic.Dictionary<string, string>
    {
        public NamedProperties() { }
    }
    public partial class Node
    {
        public Node() { }
    }
    public partial class ProtocolNode
    {
        public ProtocolNode() { }
    }
}
