// Stand-in for Microsoft.Practices.Composite.Logging, Microsoft.Practices.Composite.Modularity, Microsoft.Practices.Composite.Presentation.DataModel.BaseViewModel, Microsoft.Practices.Composite.Presentation.Regions, Microsoft.Practices.Composite.Regions, Microsoft.Practices.Prism.Commands (Microsoft library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace Microsoft.Practices.Composite.Presentation.DataModel.BaseViewModel
{
    public partial class OnClosedDelegate
    {
        public OnClosedDelegate() { }
        public OnClosedDelegate(global::System.Action p0) { }
    }
}
namespace Microsoft.Practices.Composite.Regions
{
    public static class NamespaceDoc { }
}
namespace Microsoft.Practices.Prism.Commands
{
    public static class NamespaceDoc { }
}
namespace Microsoft.Practices.Composite.Presentation.Regions
{
    public static class NamespaceDoc { }
}
namespace Microsoft.Practices.Composite.Modularity
{
    public static class NamespaceDoc { }
}
namespace Microsoft.Practices.Composite.Logging
{
    public static class NamespaceDoc { }
}
