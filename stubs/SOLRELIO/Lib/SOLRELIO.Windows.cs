// Stand-in for SOLRELIO.Windows (SOLRELIO library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace SOLRELIO.Windows
{
    public partial class ComputerNode
    {
        public ComputerNode() { }
    }
    public partial class NamedProperties : global::System.Collections.Generic.Dictionary<string, string>
    {
        public NamedProperties() { }
        /// <summary>The properties as one string, "NAME=value;NAME=value" (DeviceIdentity.Split reads it back).</summary>
        public override string ToString()
        {
            var pairs = new global::System.Collections.Generic.List<string>();
            foreach (var pair in this) pairs.Add(pair.Key + "=" + pair.Value);
            return string.Join(";", pairs);
        }
    }
    // The node base under its SOLRELIO name: the base of DPI's Node (code casts the same nodes to either name).
    public partial class Node
    {
        public Node() { }
        public virtual global::System.Collections.Generic.List<global::DPI.Windows.INode> Childrens { get; set; }
        public virtual string ComPort { get; set; }
        public virtual string DisplayString { get; set; }
        public virtual string Name { get; set; }
        public virtual global::DPI.Windows.Node Parent { get; set; }
    }
    public partial class ProtocolNode
    {
        public ProtocolNode() { }
    }
}
