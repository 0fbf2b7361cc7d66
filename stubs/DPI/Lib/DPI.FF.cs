// Stand-in for DPI.FF (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.FF
{
    public partial class FFDataSource
    {
        public FFDataSource() { }
        public virtual string ConfigurationPath { get; set; }
    }
    public partial class IFFVAChannel
    {
        public IFFVAChannel() { }
        public virtual void Dispose() { }
        public virtual bool FFReadAndParseFFFile(string p0, string p1, out bool p2, out bool p3, ref global::System.Collections.Generic.Dictionary<object, object> p4, ref global::System.Collections.Generic.Dictionary<short, string> p5) { p2 = default; p3 = default; return default; }
        public virtual void ReleaseChannel(object p0) { }
        public virtual void Shutdown() { }
    }
}
