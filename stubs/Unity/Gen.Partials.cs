// Stand-in for Microsoft.Practices.Unity (Microsoft library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace Microsoft.Practices.Unity
{
    public partial interface IUnityContainer
    {
        void RegisterInstance(object p0);
    }
    public partial class UnityContainer
    {
        public virtual void RegisterInstance(object p0) { }
    }
    public partial class UnityContainerExtensions { }
}
