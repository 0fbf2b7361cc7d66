// Stand-in for SOLRELIO.Controls (SOLRELIO library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace SOLRELIO.Controls
{
    public partial class DeviceIdentity
    {
        public DeviceIdentity() { }
        public virtual string ActuatorNumber { get; set; }
        public virtual string ActuatorType { get; set; }
        public virtual global::DPI.Controls.TxtAddress Address { get; set; }
        public virtual global::PRINENOR.Database.DatabaseConnectionType ConnectionType { get; set; }
        public virtual string ControlNumber { get; set; }
        public virtual int DeviceCode { get; set; }
        public virtual string DeviceModel { get; set; }
        public virtual string DeviceTag { get; set; }
        public virtual string DisplayLogikBasisFirmwareNumber { get; set; }
        public virtual string DisplaySerialNumber { get; set; }
        public virtual string HARTUNIQUEID { get; set; }
        public virtual int MuxManufacturerID { get; set; }
        public virtual string Port { get; set; }
        public virtual string ProtocolType { get; set; }
        public virtual string SerialNumber { get; set; }
        public virtual int SoftwareRevision { get; set; }
        public virtual bool this[string p0] { get => default; set { } }
        public virtual object UID { get; set; }
    }
    public partial interface IControlEx
    {
        global::DPI.UI.IDPIContainer Container { get; set; }
    }
    public partial class UnitDataItem
    {
        public UnitDataItem() { }
        public virtual object Name { get; set; }
        public virtual string Text { get; set; }
        public virtual object Value { get; set; }
    }
    public partial class WidgetControl : global::DPI.Controls.WidgetControl
    {
        public WidgetControl() { }
        public virtual object Container { get; set; }
        public virtual object Content { get; set; }
    }
}
