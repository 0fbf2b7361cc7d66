// Stand-in for DPI.DTM (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.DTM
{
    public partial class ComDTM
    {
        public ComDTM() { }
        public virtual global::System.Collections.Generic.List<global::DPI.DTM.DeviceDTM> DeviceDTMCollection { get; set; }
        public virtual object ParentChannel { get; set; }
        public virtual string ParentTag { get; set; }
        public virtual string ProtocolID { get; set; }
        public virtual object UniqueID { get; set; }
        public virtual int UserLevel { get; set; }
        public virtual string UserName { get; set; }
    }
    public partial class DeviceDTM
    {
        public DeviceDTM() { }
        public virtual int BusAddress { get; set; }
        public virtual string CommunicationReference { get; set; }
        public virtual int DeviceCode { get; set; }
        public virtual object DeviceId { get; set; }
        public virtual string DeviceModel { get; set; }
        public virtual string DeviceTag { get; set; }
        public virtual int DeviceTypeCode { get; set; }
        public virtual string HARTUniqueID { get; set; }
        public virtual bool IsSelected { get; set; }
        public virtual int ManufactureId { get; set; }
        public virtual string ParameterSetVersion { get; set; }
        public virtual int PollingAddress { get; set; }
        public virtual int SoftwareVersionId { get; set; }
    }
    public partial class Log : global::PRINENOR.Log
    {
        public Log() { }
        public static void ErrorException(string p0, global::System.Exception p1) { }
    }
    public partial class Preference
    {
        public Preference() { }
    }
}
