// Stand-in for SOLRELIO.Windows (SOLRELIO library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace SOLRELIO.Windows
{
    // A serial port of this computer; no driver description is read here.
    public partial class COMPortInfo
    {
        public COMPortInfo() { }
        public virtual string Comport { get; set; }
        public virtual string Description { get; set; }
        public virtual string Name { get; set; }
        public static global::System.Collections.Generic.List<global::SOLRELIO.Windows.COMPortInfo> GetCOMPortsInfo()
        {
            var ports = new global::System.Collections.Generic.List<global::SOLRELIO.Windows.COMPortInfo>();
            foreach (string port in global::System.IO.Ports.SerialPort.GetPortNames())
            {
                ports.Add(new global::SOLRELIO.Windows.COMPortInfo { Comport = port, Name = port, Description = string.Empty });
            }
            return ports;
        }
    }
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
    public partial class Node
    {
        public Node() { }
    }
    public partial class ProtocolNode
    {
        public ProtocolNode() { }
    }
}
