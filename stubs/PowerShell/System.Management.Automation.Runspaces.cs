// Stand-in for System.Management.Automation.Runspaces (System library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace System.Management.Automation.Runspaces
{
    public static class NamespaceDoc { }
    // The scripts a pipeline holds.
    public partial class CommandCollection : global::System.Collections.ObjectModel.Collection<string>
    {
        public virtual void AddScript(string script) { Add(script); }
    }
    // No PowerShell host here: a pipeline holds its scripts and its run gives no result objects.
    public partial class Pipeline
    {
        public virtual global::System.Management.Automation.Runspaces.CommandCollection Commands { get; } = new global::System.Management.Automation.Runspaces.CommandCollection();
        public virtual global::System.Collections.ObjectModel.Collection<global::System.Management.Automation.PSObject> Invoke() => new global::System.Collections.ObjectModel.Collection<global::System.Management.Automation.PSObject>();
    }
    public partial class Runspace
    {
        public virtual void Close() { }
        public virtual global::System.Management.Automation.Runspaces.Pipeline CreatePipeline() => new global::System.Management.Automation.Runspaces.Pipeline();
        public virtual void Open() { }
    }
    public static partial class RunspaceFactory
    {
        public static global::System.Management.Automation.Runspaces.Runspace CreateRunspace() => new global::System.Management.Automation.Runspaces.Runspace();
    }
}
