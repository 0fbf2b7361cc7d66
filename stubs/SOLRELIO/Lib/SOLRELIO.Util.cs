// Stand-in for SOLRELIO.Util (SOLRELIO library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace SOLRELIO.Util
{
    public enum MessageIcon { ErrorIcon }
    public partial class ObservableCollectionEx<T> : global::System.Collections.ObjectModel.ObservableCollection<T>
    {
        public ObservableCollectionEx() { }
    }
}
