// Stand-in for System.Management.Automation (System library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace System.Management.Automation
{
    public static class NamespaceDoc { }
    // One property of a PowerShell result object.
    public partial class PSMemberInfo
    {
        public PSMemberInfo(string name, object value) { Name = name; Value = value; }
        public virtual string Name { get; }
        public virtual object Value { get; set; }
    }
    // A PowerShell result object: its properties by name.
    public partial class PSObject
    {
        public PSObject() { }
        public virtual global::System.Collections.Generic.List<global::System.Management.Automation.PSMemberInfo> Members { get; } = new global::System.Collections.Generic.List<global::System.Management.Automation.PSMemberInfo>();
    }
}
