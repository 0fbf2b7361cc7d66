// Stand-in for SOLRELIO.Data (SOLRELIO library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace SOLRELIO.Data
{
    public partial class DataPointDefinition
    {
        public DataPointDefinition() { }
        public virtual string Name { get; set; }
        public virtual object Value { get; set; }
    }
    public partial interface IDataSourceConnector : global::DPI.Common.IDataSourceConnector
    {
        void Dispose();
    }
    public partial interface ILocalizable { }
    public partial class Item : global::DPI.Data.Item
    {
        public Item() { }
        public Item(string p0) : base(p0) { }
        public virtual string Name { get => base.Name; set => base.Name = value; }
    }
    public partial class ItemCollection : global::DPI.Data.ItemCollection
    {
        public ItemCollection() { }
        public virtual void Add(global::SOLRELIO.Data.Item p0) => base.Add(p0);
    }
    public partial class ItemValueResultCollection : global::System.Collections.Generic.List<global::DPI.Data.ItemValueResult>
    {
        public ItemValueResultCollection() { }
    }
}
