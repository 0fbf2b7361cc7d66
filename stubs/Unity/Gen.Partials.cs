// Stand-in for Microsoft.Practices.Unity (Microsoft library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace Microsoft.Practices.Unity
{
    public partial interface IUnityContainer
    {
    }
    public partial class UnityContainer
    {
    }
    public partial class UnityContainerExtensions { }
}
