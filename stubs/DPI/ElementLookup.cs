// Stand-in for the DPI configuration model's child lookup: a configuration element finds its child element by name.
using System.Collections;
using System.Linq;

namespace DPI
{
    internal static class ElementLookup
    {
        /// <summary>The first child whose Name is the given name, else null.</summary>
        internal static object ByName(IEnumerable children, object name)
        {
            if (children == null || name == null) return null;
            foreach (object child in children)
            {
                var element = child as global::PRINENOR.IConfigurationElement;
                var property = element != null || child == null ? null : child.GetType().GetProperties().FirstOrDefault(p => p.Name == "Name" && p.GetIndexParameters().Length == 0);
                object childName = element != null ? element.Name : property?.GetValue(child, null);
                if (childName != null && childName.ToString() == name.ToString()) return child;
            }
            return null;
        }
    }
}
