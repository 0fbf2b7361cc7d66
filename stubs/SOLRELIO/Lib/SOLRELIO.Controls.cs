// Stand-in for SOLRELIO.Controls (SOLRELIO library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace SOLRELIO.Controls
{
    public partial class DeviceIdentity : global::VA.Database.ProtocolType
    {
        public DeviceIdentity() { }
        public virtual global::VA.Database.DatabaseConnectionType ConnectionType { get; set; }
        public virtual object DeviceModel { get; set; }
        public virtual global::VA.Database.ProtocolType ProtocolType { get; set; }
    }
    public partial interface IControlEx
    {
        global::SOLRELIO.UI.IDPIContainer Container { get; set; }
    }
    public partial class NetworkTopologyModel
    {
        public NetworkTopologyModel() { }
        public static object CreateNode(object p0, global::System.Type p1, string p2, string p3, string p4, string p5, global::SOLRELIO.Common.DeviceTag p6) => default;
    }
    public partial class UnitDataItem
    {
        public UnitDataItem() { }
        public virtual object Name { get; set; }
        public virtual string Text { get; set; }
        public virtual object Value { get; set; }
    }
    public partial class WidgetControl
    {
        public WidgetControl() { }
        public virtual object Container { get; set; }
        public virtual object Content { get; set; }
    }
}
