// Stand-in for SOLRELIO.Windows (SOLRELIO library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace SOLRELIO.Windows
{
    public partial class ComputerNode
    {
        public ComputerNode() { }
    }
    public partial class DeviceNode : global::DPI.Windows.DeviceNode, global::SOLRELIO.Windows.INode
    {
        public DeviceNode() { }
        public virtual object Acceleration { get; set; }
        public virtual void AddChild(object p0) { }
        public virtual object Address { get; set; }
        public virtual string BaudRate { get; set; }
        public virtual global::System.Collections.Generic.List<global::DPI.Windows.INode> Childrens { get; set; }
        public virtual string ComPort { get; set; }
        public virtual global::System.Windows.Media.ImageSource CustomIcon { get; set; }
        public virtual string Delay { get; set; }
        public virtual global::SOLRELIO.Controls.DeviceIdentity DeviceInfo { get; set; }
        public virtual global::DPI.Common.DeviceTag DeviceTag { get; set; }
        public virtual string DisplayString { get; set; }
        public virtual void Dispose() { }
        public virtual global::System.Guid Guid { get; set; }
        public virtual global::System.Windows.Media.ImageSource Icon { get; set; }
        public virtual global::System.Windows.Media.ImageSource Icon2 { get; set; }
        public virtual string ID { get; set; }
        public virtual object IPAddress { get; set; }
        public virtual object IPPort { get; set; }
        public virtual bool IsDTM { get; set; }
        public virtual bool IsEncrypted { get; set; }
        public virtual bool IsExpanded { get; set; }
        public virtual bool IsMultidropEnabled { get; set; }
        public virtual bool IsSchedulerEnabled { get; set; }
        public virtual bool IsSelected { get; set; }
        public virtual bool IsSupported { get; set; }
        public virtual string Label { get; set; }
        public virtual object MasterType { get; set; }
        public virtual int Mode { get; set; }
        public virtual string MultiplexerAddressRange { get; set; }
        public virtual string Name { get; set; }
        public virtual string Parity { get; set; }
        public virtual string PrimaryKey { get; set; }
        public virtual string ProtocolTag { get; set; }
        public virtual void RemoveChild(object p0) { }
        public virtual string StopBit { get; set; }
        public virtual string SubGroupName { get; set; }
        public virtual object Type { get; set; }
        public virtual string UserName { get; set; }
    }
    public partial interface INode : global::DPI.Windows.INode { }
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
