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
