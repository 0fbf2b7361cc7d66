// Stand-in for DPI.UI.IDPIContainer (DPI's Unity container) and DPI.Localization.IResourceProvider (DPI's
// string resources): the container the host hands to the view models, and a provider of named strings.
using System.Collections.Generic;
using Microsoft.Practices.Unity;

namespace DPI.UI
{
    public partial interface IDPIContainer : IUnityContainer { }

    public partial class DPIContainer : UnityContainer, IDPIContainer { }
}

namespace DPI.Localization
{
    public partial interface IResourceProvider
    {
        string GetString(string key);
    }

    /// <summary>Strings by key; a key with no string gives the key itself, as no resource file is loaded.</summary>
    public partial class ResourceProvider : IResourceProvider
    {
        private readonly Dictionary<string, string> _strings = new Dictionary<string, string>();

        public void Add(string key, string text) { _strings[key] = text; }

        public string GetString(string key)
        {
            string s;
            return key != null && _strings.TryGetValue(key, out s) ? s : key;
        }
    }
}
