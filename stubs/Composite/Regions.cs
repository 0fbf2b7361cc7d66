// Stand-in for Microsoft.Practices.Composite.Regions (Prism 2): the region manager the host registers and the
// regions it names, as interfaces (the host program supplies them); only the members part 002 calls.
using System.Collections.Generic;

namespace Microsoft.Practices.Composite.Regions
{
    public interface IRegion
    {
        IRegionManager Add(object view, string viewName);
        void Activate(object view);
        object GetView(string viewName);
        void Remove(object view);
        IEnumerable<object> Views { get; }
    }

    public interface IRegionCollection
    {
        IRegion this[string regionName] { get; }
    }

    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }

    public static class RegionManagerExtensions
    {
        /// <summary>Adds the view to the region of that name.</summary>
        public static IRegionManager AddToRegion(this IRegionManager regionManager, string regionName, object view)
        {
            return regionManager.Regions[regionName].Add(view, null);
        }
    }
}
