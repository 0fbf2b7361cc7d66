// Stand-in for SOLRELIO.Windows (SOLRELIO library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace SOLRELIO.Windows
{
    public partial class ComputerNode
    {
        public ComputerNode() { }
    }
    public partial class DeviceNode
    {
        public DeviceNode() { }
        public virtual global::System.Windows.Media.ImageSource CustomIcon { get; set; }
        public virtual global::SOLRELIO.Controls.DeviceIdentity DeviceInfo { get; set; }
        public virtual global::SOLRELIO.Common.DeviceTag DeviceTag { get; set; }
        public virtual string DisplayString { get; set; }
        public virtual object Guid { get; set; }
        public virtual global::System.Windows.Media.ImageSource Icon { get; set; }
        public virtual global::System.Windows.Media.ImageSource Icon2 { get; set; }
        public virtual bool IsSupported { get; set; }
        public virtual string Label { get; set; }
        public virtual int Mode { get; set; }
        public virtual string Name { get; set; }
        public virtual int PrimaryKey { get; set; }
        public virtual string ProtocolTag { get; set; }
        public virtual string SubGroupName { get; set; }
    }
    public partial interface INode : global::DPI.Windows.INode { }
    public partial class NamedProperties
    {
        public NamedProperties() { }
        public virtual bool ContainsKey(string p0) => default;
        public virtual void Remove(string p0) { }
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
