// Stand-in for PRINENOR.Core (PRINENOR library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace PRINENOR.Core
{
    public partial class IVAXTERS232Channel
    {
        public IVAXTERS232Channel() { }
        public virtual void Dispose() { }
        public virtual void ReadAndParseXMLFile(string p0, string p1, out bool p2, out bool p3, out bool p4, ref global::System.Collections.Generic.Dictionary<object, object> p5) { p2 = default; p3 = default; p4 = default; }
        public virtual void ReleaseChannel(object p0) { }
        public virtual void Shutdown() { }
    }
    public enum MessageIcon { InformationIcon, ErrorIcon }
}
